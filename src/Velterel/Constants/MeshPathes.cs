/*
 * Builds mesh path strings by joining directory prefixes and asset names, with nested classes for
 * common support objects and things, main menu items and tracing objects. Every value is computed
 * once at class initialization. Reassigning a directory field later does not change paths already
 * built from it.
 */
using UnityEngine;

namespace Velterel.Constants
{
    public static class MeshPathes
    {
        public static string Directory = "Meshes/";
        /// <summary>
        /// Static initializers run top to bottom, so Directory must be declared first. Otherwise it
        /// would still be null here and this line would yield just "MiniGames/".
        /// </summary>
        public static string MiniGamesDirectory = Directory + "MiniGames/";
        public static string ArmaturesLibraryDirectory = Directory + "ArmaturesLibrary/";

        public static class Common
        {
            /// <summary>
            /// Reading the outer class's field runs that class's initializer first, so this prefix
            /// is "Meshes/Common/" whichever class is touched first.
            /// </summary>
            public static string CommonDirectory = MeshPathes.Directory + "Common/";
            public static string SupportDirectory = CommonDirectory + "Support/";
            public static string ThingsDirectory = CommonDirectory + "Things/";

            /// <summary>
            /// SupportDirectory is "Meshes/Common/Support/", so Hand resolves to
            /// "Meshes/Common/Support/Hand".
            /// </summary>
            public static string Hand = SupportDirectory + "Hand";
            public static string Gift = SupportDirectory + "Gift";
            public static string Star = SupportDirectory + "Star";
            public static string Shine = SupportDirectory + "Shine";

            public static string KiteBlueWhite = ThingsDirectory + "KiteBlueWhite";
            public static string KiteOrangeRed = ThingsDirectory + "KiteOrangeRed";
            public static string KiteOrangeWhite = ThingsDirectory + "KiteOrangeWhite";
            /// <summary>
            /// Unlike the other kites this asset name starts with a lowercase letter, and the path
            /// keeps that casing exactly as written.
            /// </summary>
            public static string KiteFake = ThingsDirectory + "kiteFake";
        }

        public static class MainMenu
        {
            /// <summary>
            /// Main menu paths follow the same pattern: PlayButton resolves to
            /// "Meshes/MainMenu/PlayButton".
            /// </summary>
            public static string MainMenuDirectory = MeshPathes.Directory + "MainMenu/";

            public static string PlayButton = MainMenuDirectory + "PlayButton";
            public static string DrawButton = MainMenuDirectory + "DrawButton";
            public static string NumberItemBottom = MainMenuDirectory + "NumberItemBottom";
            public static string NumberItemTop = MainMenuDirectory + "NumberItemTop";
        }

        public static class TracingObjects
        {
            /// <summary>
            /// Each tracing path is this prefix plus the asset name; for example, Loco resolves to
            /// "Meshes/TracingObjects/Loco".
            /// </summary>
            public static string TracingDirectory = MeshPathes.Directory + "TracingObjects/";

            public static string Loco = TracingDirectory + "Loco";
            public static string Carriage1 = TracingDirectory + "Carriage1";
            public static string Carriage2 = TracingDirectory + "Carriage2";
            public static string Carriage3 = TracingDirectory + "Carriage3";

            public static string Boat1 = TracingDirectory + "Boat1";
            public static string Boat2 = TracingDirectory + "Boat2"; 

            public static string CandleA = TracingDirectory + "CandleA"; 
            public static string CandleB = TracingDirectory + "CandleB"; 
            public static string CandleFire = TracingDirectory + "CandleFire"; 

            public static string AirplanA = TracingDirectory + "AirplanA"; 
            public static string AirplanB = TracingDirectory + "AirplanB"; 
            public static string AnguilaFace = TracingDirectory + "AnguilaFace"; 
            public static string Ant = TracingDirectory + "Ant"; 
            public static string Cloud = TracingDirectory + "Cloud"; 

            public static string ElectricA = TracingDirectory + "ElectricA";
            public static string ElectricB = TracingDirectory + "ElectricB";
            public static string ElectricC = TracingDirectory + "ElectricC";
            public static string ElectricD = TracingDirectory + "ElectricD";
            public static string ElectricStar = TracingDirectory + "ElectricStar";

            public static string Track = TracingDirectory + "Track";

            public static string Nail = TracingDirectory + "Nail"; 

            public static string BoardA = TracingDirectory + "BoardA"; 
            public static string BoardB = TracingDirectory + "BoardB"; 
            public static string PencilEnd = TracingDirectory + "PencilEnd"; 
            public static string PencilStart = TracingDirectory + "PencilStart"; 
        }
    }
}
