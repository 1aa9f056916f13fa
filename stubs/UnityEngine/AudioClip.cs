// Stand-in for Unity's UnityEngine.AudioClip: plain headless replacement (a name and a length, no samples).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }
}
