/*
 * Named, initially empty list of transform frames for one target, plus a flag set from outside
 * telling whether it carries colour.
 */
using System.Collections.Generic;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects
{
    public class TransformTimeline
    {
        public string Name { get; private set; }
        public List<TransformFrame> Frames { get; private set; }
        public bool HasColor { get; set; }

        public TransformTimeline(string name)
        {
            Name = name;
            Frames = new List<TransformFrame>();
        }
    }
}
