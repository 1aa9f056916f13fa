/*
 * A slot display backed by a whole nested armature. The armature's own display transform serves as
 * this slot display's transform. Color, bounds and collider requests are forwarded to that
 * armature.
 */
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Display
{
    public class ChildArmatureSlotDisplay : ISlotDisplay
    {
        private Transform _transform;
        private Armature _armature;

        Transform ISlotDisplay.UnityTransform
        {
            get { return _transform; }
        }

        bool ISlotDisplay.IsChildArmature
        {
            get { return true; }
        }

        Armature ISlotDisplay.ChildArmature
        {
            get { return _armature; }
        }

        public ChildArmatureSlotDisplay(Armature childArmature, string fullName, float pivotX, float pivotY, bool isUILayer)
        {
            _armature = childArmature;
            _transform = _armature.Display.UnityTransform;

            // Offsets by the negated pivot x and the pivot y, scaled by 0.01 outside UI layers, as
            // the other slot displays do.
            _transform.localPosition = new Vector3(isUILayer ? -pivotX : -pivotX * 0.01f, isUILayer ? pivotY : pivotY * 0.01f);
        }

        /// <summary>
        /// Applies the tint at once through the child's display instead of waiting for its next
        /// tick, honoring the child's own UpdateColors flag.
        /// </summary>
        void ISlotDisplay.ChangeColor(UnityEngine.Color color)
        {
            _armature.ChangeColor(color);
            _armature.Display.UpdateDisplay(_armature.Slots, _armature.UpdateColors);
        }

        void ISlotDisplay.ChangeBaseColor(UnityEngine.Color color)
        {
            _armature.ChangeBaseColor(color);
            _armature.Display.UpdateDisplay(_armature.Slots, _armature.UpdateColors);
        }

        UnityEngine.Bounds ISlotDisplay.GetWorldBounds()
        {
            return _armature.GetWorldBounds();
        }

        void ISlotDisplay.AddMeshColliders()
        {
            _armature.AddMeshColliders();
        }

        void ISlotDisplay.AddBox2DColliders()
        {
            _armature.AddBox2DColliders();
        }
    }
}
