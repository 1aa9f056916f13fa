/*
 * Holds one animation's settings with empty frame and transform timeline lists for a loader to
 * fill; timelines are looked up by name.
 */
using System.Collections.Generic;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects
{
    public class AnimationData
    {
        public string Name { get; private set; }
        public float Duration { get; private set; }
        public float FadeInTime { get; private set; }
        public int PlayTimes { get; private set; }
        public List<Frame> Frames { get; private set; }
        public List<TransformTimeline> Timelines { get; private set; }

        public AnimationData(string name, float duration, float fadeInTime, int playTimes)
        {
            Name = name;
            Duration = duration;
            FadeInTime = fadeInTime;
            PlayTimes = playTimes;
            Frames = new List<Frame>();
            Timelines = new List<TransformTimeline>();
        }

        /// <summary>
        /// List.Find returns the first timeline whose name matches, or null when none does, so
        /// callers must test the result for null.
        /// </summary>
        public TransformTimeline GetTimeline(string name)
        {
            return Timelines.Find((timeline) => { return timeline.Name == name; });
        }
    }
}
