/*
 * Holds the shared palette as mutable static colors, each built once from a hex string through
 * ColorUtil.FromHex when the class is first touched. Game colors come in time-of-day variants:
 * Morning and Noon for grass and lake, and Morning, Noon and Evening from buildings onward. The UI
 * entries pair a background color with a loader color for each screen. SplashVideo reads
 * GameCoverBackgroundColor as its fade target.
 */
using UnityEngine;
using Velterel.View.Utils;

namespace Velterel.Constants
{
    public static class Colors
    {
        // Editor
        public static Color WhiteAlpha0 = new Color(1, 1, 1, 0);

        // Game
        public static Color GrassFrontMorning = ColorUtil.FromHex("23B054");
        public static Color GrassFrontNoon = ColorUtil.FromHex("26c05c");

        public static Color GrassPremidleMorning = ColorUtil.FromHex("26C05C");
        public static Color GrassPremidleNoon = ColorUtil.FromHex("4bcb78");

        public static Color LakeMorning = ColorUtil.FromHex("18B9ED");
        public static Color LakeNoon = ColorUtil.FromHex("19c5fc");
        public static Color LakeStoneMorning = ColorUtil.FromHex("1e9978");
        public static Color LakeStoneNoon = ColorUtil.FromHex("22ad88");

        public static Color BuildingsMorning = ColorUtil.FromHex("34b9e3");
        public static Color BuildingsNoon = ColorUtil.FromHex("3acdfc");
        public static Color BuildingsEvening = ColorUtil.FromHex("ad79a3");

        public static Color SkyMorning = ColorUtil.FromHex("2bc9fc");
        public static Color SkyNoon = ColorUtil.FromHex("6cd9fc");
        public static Color SkyEvening = ColorUtil.FromHex("e092a7");

        public static Color TreeMorning = ColorUtil.FromHex("1bb3b5");
        public static Color TreeNoon = ColorUtil.FromHex("43c1b5");
        public static Color TreeEvening = ColorUtil.FromHex("8c8278");

        public static Color WoodMorning = ColorUtil.FromHex("23bfdc");
        public static Color WoodNoon = ColorUtil.FromHex("59cedc");
        public static Color WoodEvening = ColorUtil.FromHex("b98a91");

        public static Color CloudMorning = ColorUtil.FromHex("8fe2fb");
        public static Color CloudNoon = ColorUtil.FromHex("afeafb");
        public static Color CloudEvening = ColorUtil.FromHex("e9c7d1");

        public static Color CloudBottomMorning = ColorUtil.FromHex("f8cbd7");
        /// <summary>
        /// The only time-of-day entry that passes a second argument to FromHex; the Evening entry
        /// below repeats the same hex string without one.
        /// </summary>
        public static Color CloudBottomNoon = ColorUtil.FromHex("f4d994", 0);
        public static Color CloudBottomEvening = ColorUtil.FromHex("f4d994");


        public static Color ColorBorder = ColorUtil.FromHex("354F66");
        /// <summary>
        /// These three share ColorBorder's hex string and differ only in the second argument passed
        /// to FromHex.
        /// </summary>
        public static Color ColorShadow = ColorUtil.FromHex("354F66", 75);
        public static Color ColorLightShadow = ColorUtil.FromHex("354F66", 40);
        public static Color ColorTransparentLetter = ColorUtil.FromHex("354F66", 50);



        // Ui
        public static Color32 GameCoverBackgroundColor = ColorUtil.FromHex("FEE100");
        public static Color32 GameCoverLoaderColor = ColorUtil.FromHex("41D9A6");

        public static Color32 ConfirmLanguageBackgroundColor = ColorUtil.FromHex("90eff1");
        public static Color32 ConfirmLanguageLoaderColor = ColorUtil.FromHex("43d9a7");

        /// <summary>
        /// Same hex strings as the ConfirmLanguage pair, but these are separate fields, so
        /// assigning one pair leaves the other unchanged.
        /// </summary>
        public static Color32 ChooseUserBackgroundColor = ColorUtil.FromHex("90eff1");
        public static Color32 ChooseUserLoaderColor = ColorUtil.FromHex("43d9a7");
    }
}
