/*
 * Keeps the names of the localization resource, the splash and main videos, and the skeleton and
 * texture files as mutable static strings with no logic.
 */
namespace Velterel.Constants
{
    public static class CommonPathes
    {
        public static string Localization = "Localization/Localization";

        public static string SplashVideo = "splashvideo.mp4";
        public static string Video = "video.mp4";

        public static string SkeletonFileName = "skeleton";
        public static string TextureFileName = "texture";
        public static string TextureAtlasFileName = "texture";
    }
}
