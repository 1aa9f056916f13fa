/*
 * Groups app-wide settings. FadingDuration is the fade length in seconds that SplashVideo uses,
 * and Alphabet supplies the keys for letter metadata.
 */
namespace Velterel.Constants
{
    public static class Config
    {
        public const float FadingDuration = 1;

        public const float GameCoverDuration = 3;
        public const float GameCoverDelay = 1.5f;

        public const float InterpretedAsDragFactor = 0.02f;

        /// <summary>
        /// BoneAnimations.MetaData adds one entry per element. Each string must therefore be unique
        /// and must not equal one of its named keys, or Dictionary.Add throws.
        /// </summary>
        public static string[] Alphabet =
        {
            "A",
            "B",
            "C",
            "D",
            "E",
            "F",
            "G",
            "H",
            "I",
            "J",
            "K",
            "L",
            "M",
            "N",
            "O",
            "P",
            "Q",
            "R",
            "S",
            "T",
            "U",
            "V",
            "W",
            "X",
            "Y",
            "Z"
        };

        public static readonly string[] InternetCheckLinks = { @"http://google.com", @"http://www.apple.com"};

        public static string AD_MOB_ID = "YOUR_ADMOB_AD_UNIT_ID";

        public static string ContentServerUrl = "http://127.0.0.1:8123/";
    }
}
