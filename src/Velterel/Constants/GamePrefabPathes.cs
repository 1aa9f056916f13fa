/*
 * Builds prefab path strings for game screens under one root directory; Popups maps a PopupType to
 * its prefab path by name.
 */
using Velterel.View;

namespace Velterel.Constants
{
    public static class GamePrefabPathes
    {
        public static string GameDirectory = "Prefabs/Game/";
        
        public static string Home = GameDirectory + "Home/Home";
        public static string Letters = GameDirectory + "Letters/Letters";
        public static string Opportunity = GameDirectory + "Opportunity/Opportunity";
        public static string OpportunityItem = GameDirectory + "Opportunity/OpportunityItem";

        public static class Popups
        {
            public static string PopupsDirectory = GameDirectory + "Popups/";

            public static string GetFor(PopupType type)
            {
                // The path uses the enum member's name, so a member named X gives
                // "Prefabs/Game/Popups/X", and renaming a member changes its path.
                return PopupsDirectory + type.ToString();
            }
        }
    }
}
