/*
 * Builds prefab path strings for UI screens, shared common pieces and popups, all under
 * "Prefabs/UI/". Values are joined once at class initialization, in declaration order.
 */
using Velterel.View;

namespace Velterel.Constants
{
    public static class UIPrefabPathes
    {
        public static string UIDirectory = "Prefabs/UI/";
        
        public static string GameCover = UIDirectory + "GameCover/GameCover";
        
        public static string Offers = UIDirectory + "Offers/Offers";
        public static string OfferItem = UIDirectory + "Offers/OfferItem";
        
        public static string Settings = UIDirectory + "Settings/Settings";

        public static class Common
        {
            /// <summary>
            /// ParentalGate, for example, resolves to "Prefabs/UI/Common/ParentalGate".
            /// </summary>
            public static string CommonDirectory = UIPrefabPathes.UIDirectory + "Common/";
            
            public static string LoadingBackground = CommonDirectory + "LoadingBackground";
            public static string BetweenScreen = CommonDirectory + "BetweenScreen";
            public static string ParentalGate = CommonDirectory + "ParentalGate";
        }
        
        public static class Popups
        {
            public static string PopupsDirectory = UIDirectory + "Popups/";

            public static string GetFor(PopupType type)
            {
                // Same naming scheme as GamePrefabPathes.Popups but with a different root. One
                // PopupType member X therefore resolves to "Prefabs/UI/Popups/X" here and
                // "Prefabs/Game/Popups/X" there.
                return PopupsDirectory + type.ToString();
            }
        }
    }
}
