/*
 * Names animation asset folders and looks up per-armature settings. MetaData.GetFor fills one
 * static dictionary on its first call, then returns the entry stored under the given key, and
 * later calls reuse the same dictionary. Each Config.Alphabet letter gets an entry whose armature
 * and skeleton names are the letter itself, with base animation "anim". The three named constants
 * get hand-written entries.
 */
using System.Collections.Generic;

namespace Velterel.Constants
{
    public static class BoneAnimations
    {
        public static string Directory = "BoneAnimations/";
        /// <summary>
        /// Static initializers run in textual order, so Directory must stay above this line. If it
        /// were moved below, Directory would still be null here and the result would be just
        /// "Collectibles/".
        /// </summary>
        public static string CollectiblesDirectory = Directory + "Collectibles/";

        public static string Emma = "Emma_anim";
        public static string Lio = "Lio_anim";
        public static string ParentalScott = "Parental_Scott";

        public class MetaData
        {
            private static Dictionary<string, MetaData> _metaDataByName = new Dictionary<string, MetaData>();
            private static bool _isInited = false;

            public static MetaData GetFor(string armatureName)
            {
                // An unknown name makes the dictionary indexer throw KeyNotFoundException. For the
                // named entries the key is the public constant, which need not equal the
                // ArmatureName stored in the entry.
                InitIfNotYet();

                return _metaDataByName[armatureName];
            }

            private static void InitIfNotYet()
            {
                if (!_isInited)
                {
                    for (int i = 0; i < Config.Alphabet.Length; i++)
                    {
                        _metaDataByName.Add(Config.Alphabet[i], new MetaData(Config.Alphabet[i], Config.Alphabet[i], "anim"));
                    }

                    _metaDataByName.Add(Emma, new MetaData("Emma2", "Emma", "idle", "active"));
                    _metaDataByName.Add(Lio, new MetaData("Scott_2", "Lio_anim", "idle", "active"));
                    _metaDataByName.Add(ParentalScott, new MetaData("parental_scott", "parental_scott", "anim"));

                    // The flag is set only after every Add succeeds. Dictionary.Add throws on a
                    // duplicate key, so a letter that clashes with a named constant leaves the
                    // flag false.
                    _isInited = true;
                }
            }

            public MetaData(string armatureName, string skeletonName, string baseAnimationName, string successAnimationName="", string additionalAnimationName = "")
            {
                ArmatureName = armatureName;
                SkeletonName = skeletonName;
                BaseAnimationName = baseAnimationName;

                SuccessAnimationName = successAnimationName;
                AdditionalAnimationName = additionalAnimationName;
            }

            public string ArmatureName
            {
                get;
                private set;
            }

            public string SkeletonName
            {
                get;
                private set;
            }

            public string BaseAnimationName
            {
                get;
                private set;
            }

            public string SuccessAnimationName
            {
                get;
                private set;
            }

            public string AdditionalAnimationName
            {
                get;
                private set;
            }
        }
    }
}
