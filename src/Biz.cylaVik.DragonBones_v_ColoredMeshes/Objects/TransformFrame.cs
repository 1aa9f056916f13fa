/*
 * Timeline frame with visibility, easing, extra turns, a transform and a colour; defaults are
 * visible, identity transform and white.
 */
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects
{
    public class TransformFrame : Frame
    {
        public bool Visible { get; set; }
        public float TweenEasing { get; set; }
        public int TweenRotate { get; set; }
        public DBTransform Transform { get; set; }
        public Color Color { get; set; }

        public TransformFrame()
        {
            Visible = true;
            // NaN equals no number, itself included, so readers must test it with float.IsNaN.
            TweenEasing = float.NaN;
            Transform = new DBTransform();
            Color = Color.white;
        }
    }
}
