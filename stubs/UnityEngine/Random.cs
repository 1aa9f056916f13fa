// Stand-in for Unity's UnityEngine.Random: plain headless replacement.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random Source = new System.Random();

        // Max exclusive for ints, as in Unity.
        public static int Range(int min, int max)
        {
            return max <= min ? min : Source.Next(min, max);
        }
    }
}
