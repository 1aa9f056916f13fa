// Stand-in for Unity's UnityEngine.Application, Debug and Handheld: paths, culture language, printed URLs, movies and logs.
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English,
        French,
        German,
        Italian,
        Portuguese,
        Spanish,
        Unknown
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; }
        public static string streamingAssetsPath { get; internal set; }

        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentCulture;
                if (!culture.IsNeutralCulture && culture.Parent.Name.Length > 0)
                    culture = culture.Parent;
                SystemLanguage language;
                // Unity reports the device language and knows many more; here only the six named
                // languages match, so a Dutch culture gives Unknown.
                return Enum.TryParse(culture.EnglishName, out language) ? language : SystemLanguage.Unknown;
            }
        }

        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }

        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }

        internal static void LogException(Exception e) { Console.Out.WriteLine("Exception: " + e); }
    }

    public enum FullScreenMovieControlMode
    {
        Full,
        Hidden
    }

    public enum FullScreenMovieScalingMode
    {
        AspectFill
    }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Console.Out.WriteLine("PlayFullScreenMovie: " + path + " (" + controlMode + ", " + scalingMode + ")");
            return true;
        }
    }
}
