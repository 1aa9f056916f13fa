/*
 * Describes the number meshes. GetMeshPathFor builds a mesh path from a number string and a Type,
 * and GetRingsHolesDataFor returns that number's index ranges, split into rings and holes. The
 * range table is built once, on the first lookup, as one dictionary per Type keyed by the number
 * as a string. Only MenuNumbers exists, with keys "1" through "20". Each AddMenuNumbersN method
 * builds one RingsHolesData and adds it under its number.
 */
using System.Collections.Generic;

namespace Velterel.Constants
{
    public static class NumberMeshValues
    {
        /// <summary>
        /// The member name is part of the mesh folder path, so renaming it changes where meshes are
        /// looked up.
        /// </summary>
        public enum Type
        {
            MenuNumbers
        }

        /// <summary>
        /// Null until the first GetRingsHolesDataFor call. The outer key is the Type and the inner
        /// key is the number as a string.
        /// </summary>
        private static Dictionary<Type, Dictionary<string, RingsHolesData>> _ringsHolesData;

        public static string MeshesPath = "Meshes/";

        public static string GetMeshPathFor(string number, Type type)
        {
            // For example, ("7", Type.MenuNumbers) gives "Meshes/MenuNumbers/7". The number is
            // used exactly as given, so "07" would name a different path.
            return MeshesPath + type.ToString() + "/" + number;
        }

        public static RingsHolesData GetRingsHolesDataFor(string number, Type type)
        {
            // Lazy init runs once; after it the field is non-null and is never rebuilt.
            if (_ringsHolesData == null) InitRingHolesData();

            // A number outside "1" to "20", or a Type without a table, makes the dictionary
            // indexer throw KeyNotFoundException; "01" does not match "1".
            return _ringsHolesData[type][number];
        }



        #region Init

        private static void InitRingHolesData()
        {
            // The outer dictionary is assigned first. AddMenuNumbersDictionary then adds the
            // MenuNumbers table only after all twenty entries are in it.
            _ringsHolesData = new Dictionary<Type, Dictionary<string, RingsHolesData>>();

            AddMenuNumbersDictionary();
        }

        private static void AddMenuNumbersDictionary()
        {
            Dictionary<string, RingsHolesData> dictionary = new Dictionary<string, RingsHolesData>();

            AddMenuNumbers1(dictionary);
            AddMenuNumbers2(dictionary);
            AddMenuNumbers3(dictionary);
            AddMenuNumbers4(dictionary);
            AddMenuNumbers5(dictionary);
            AddMenuNumbers6(dictionary);
            AddMenuNumbers7(dictionary);
            AddMenuNumbers8(dictionary);
            AddMenuNumbers9(dictionary);
            AddMenuNumbers10(dictionary);
            AddMenuNumbers11(dictionary);
            AddMenuNumbers12(dictionary);
            AddMenuNumbers13(dictionary);
            AddMenuNumbers14(dictionary);
            AddMenuNumbers15(dictionary);
            AddMenuNumbers16(dictionary);
            AddMenuNumbers17(dictionary);
            AddMenuNumbers18(dictionary);
            AddMenuNumbers19(dictionary);
            AddMenuNumbers20(dictionary);

            // Dictionary.Add throws if this Type is already present, so each Type's table must be
            // added exactly once.
            _ringsHolesData.Add(Type.MenuNumbers, dictionary);
        }

        /// <summary>
        /// In every entry the ranges start at 0, and each range begins one past the previous
        /// range's end with no gaps, whichever list it goes into.
        /// </summary>
        private static void AddMenuNumbers1(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            data.AddRing(0, 13);

            dictionary.Add("1", data);
        }

        private static void AddMenuNumbers2(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            data.AddRing(0, 66);

            dictionary.Add("2", data);
        }

        private static void AddMenuNumbers3(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            data.AddRing(0, 105);

            dictionary.Add("3", data);
        }

        private static void AddMenuNumbers4(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            // Holes and rings go into separate lists, so the order between them can only be
            // recovered from StartIndex. Here the hole covers 0 to 5 and the ring covers 6 to 22.
            data.AddHole(0, 5);
            data.AddRing(6, 22);

            dictionary.Add("4", data);
        }

        private static void AddMenuNumbers5(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            data.AddRing(0, 71);

            dictionary.Add("5", data);
        }

        private static void AddMenuNumbers6(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            data.AddHole(0, 19);
            data.AddRing(20, 90);

            dictionary.Add("6", data);
        }

        private static void AddMenuNumbers7(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            data.AddRing(0, 34);

            dictionary.Add("7", data);
        }

        private static void AddMenuNumbers8(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            // Two holes, then a ring: Holes holds (0,21) and (22,44), and Rings holds (45,115),
            // each list in call order.
            data.AddHole(0, 21);
            data.AddHole(22, 44);
            data.AddRing(45, 115);

            dictionary.Add("8", data);
        }

        private static void AddMenuNumbers9(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            data.AddHole(0, 18);
            data.AddRing(19, 94);

            dictionary.Add("9", data);
        }

        private static void AddMenuNumbers10(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            // Ring, hole, ring: Rings gets (0,15) and (47,94), and Holes gets (16,46).
            data.AddRing(0, 15);
            data.AddHole(16, 46);
            data.AddRing(47, 94);

            dictionary.Add("10", data);
        }

        private static void AddMenuNumbers11(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            data.AddRing(0, 15);
            data.AddRing(16, 29);

            dictionary.Add("11", data);
        }

        private static void AddMenuNumbers12(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            data.AddRing(0, 15);
            data.AddRing(16, 82);

            dictionary.Add("12", data);
        }

        private static void AddMenuNumbers13(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            data.AddRing(0, 20);
            data.AddRing(21, 124);

            dictionary.Add("13", data);
        }

        private static void AddMenuNumbers14(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            data.AddRing(0, 17);
            // A short hole of five indices, 18 to 22, between two rings.
            data.AddHole(18, 22);
            data.AddRing(23, 44);

            dictionary.Add("14", data);
        }

        private static void AddMenuNumbers15(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            data.AddRing(0, 17);
            data.AddRing(18, 90);

            dictionary.Add("15", data);
        }

        private static void AddMenuNumbers16(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            data.AddRing(0, 14);
            data.AddHole(15, 35);
            data.AddRing(36, 109);

            dictionary.Add("16", data);
        }

        private static void AddMenuNumbers17(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            data.AddRing(0, 16);
            data.AddRing(17, 47);

            dictionary.Add("17", data);
        }

        private static void AddMenuNumbers18(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            // The longest entry: a ring, two holes, then a ring, covering indices 0 through 137.
            data.AddRing(0, 18);
            data.AddHole(19, 43);
            data.AddHole(44, 66);
            data.AddRing(67, 137);

            dictionary.Add("18", data);
        }

        private static void AddMenuNumbers19(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            data.AddRing(0, 15);
            data.AddHole(16, 35);
            data.AddRing(36, 110);

            dictionary.Add("19", data);
        }
        private static void AddMenuNumbers20(Dictionary<string, RingsHolesData> dictionary)
        {
            RingsHolesData data = new RingsHolesData();
            // Here the first ring spans 0 to 65, the hole 66 to 96, and the last ring 97 to 144.
            data.AddRing(0, 65);
            data.AddHole(66, 96);
            data.AddRing(97, 144);

            dictionary.Add("20", data);
        }
        #endregion



        /// <summary>
        /// Holds the ranges for one number. The constructor creates both lists empty, and they only
        /// grow through AddRing and AddHole, so a number with no holes has an empty Holes list
        /// rather than null.
        /// </summary>
        public class RingsHolesData
        {
            public RingsHolesData()
            {
                Rings = new List<Indexes>();
                Holes = new List<Indexes>();
            }

            public List<Indexes> Rings
            {
                get;
                private set;
            }

            public List<Indexes> Holes
            {
                get;
                private set;
            }



            /// <summary>
            /// Stores the pair exactly as given and appends it, so list order is call order.
            /// </summary>
            public void AddRing(int startIndex, int endIndex)
            {
                Rings.Add(new Indexes(startIndex, endIndex));
            }

            public void AddHole(int startIndex, int endIndex)
            {
                Holes.Add(new Indexes(startIndex, endIndex));
            }
        }

        /// <summary>
        /// An immutable start/end pair; the setters are private, so the values are fixed at
        /// construction.
        /// </summary>
        public class Indexes
        {
            public Indexes(int startIndex, int endIndex)
            {
                StartIndex = startIndex;
                EndIndex = endIndex;
            }

            public int StartIndex
            {
                get;
                private set;
            }

            public int EndIndex
            {
                get;
                private set;
            }
        }
    }
}
