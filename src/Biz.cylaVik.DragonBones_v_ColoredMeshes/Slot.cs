/*
 * A named armature slot that keeps its draw order, visibility and colours, and raises a flag on
 * each change until display code marks it applied, so only changed state has to be pushed to the
 * display. The visible colour is the product of a per-slot multiply colour and a global colour;
 * the base colour is kept apart. Collider requests are passed on to every display in the slot's
 * container.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Core;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Display;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes
{
    public class Slot : DBObject
    {
        private Color _multiplyColor = Color.white;
        private Color _globalColor = Color.white;

        public ISlotContainerDisplay ContainerDisplay { get; private set; }

        public int ZOrder { get; private set; }
        public bool HasOutOfOrderZ { get; private set; }
        public float OutOfOrderZ { get; private set; }

        /// <summary>
        /// Unity multiplies colours per channel: multiply (1, 0.5, 0.5, 1) with global (0.5, 1, 1,
        /// 1) gives (0.5, 0.5, 0.5, 1).
        /// </summary>
        public Color Color
        {
            get { return _multiplyColor * _globalColor; }
        }

        public Color BaseColor { get; private set; }

        public bool IsColorChanged { get; private set; }
        public bool IsBaseColorChanged { get; private set; }

        public bool IsVisible { get; private set; }
        public bool IsVisibilityChanged { get; private set; }

        public Slot(string name, string parentName, DBTransform transformOrigin, ISlotContainerDisplay containerDisplay, int zOrder) : base(name, parentName)
        {
            TransformOrigin = transformOrigin;
            ContainerDisplay = containerDisplay;
            ZOrder = zOrder;
            BaseColor = Color.white;
            IsVisible = true;
        }

        /// <summary>
        /// Raises the flag even when the new colour equals the old one.
        /// </summary>
        public void ChangeColor(Color color)
        {
            _multiplyColor = color;
            IsColorChanged = true;
        }

        public void ChangeGlobalColor(Color color)
        {
            _globalColor = color;
            IsColorChanged = true;
        }

        public void ChangeBaseColor(Color color)
        {
            BaseColor = color;
            IsBaseColorChanged = true;
        }

        public void ChangeVisibility(bool isVisible)
        {
            // Only a real change raises the flag, so setting the same visibility twice leaves it
            // clear.
            if (IsVisible != isVisible)
            {
                IsVisible = isVisible;
                IsVisibilityChanged = true;
            }
        }

        /// <summary>
        /// Clears the flag without touching the colours; call it once the display has taken the
        /// current Color.
        /// </summary>
        public void MarkColorAsApplied()
        {
            IsColorChanged = false;
        }

        public void MarkBaseColorAsApplied()
        {
            IsBaseColorChanged = false;
        }

        public void MarkVisibilityAsApplied()
        {
            IsVisibilityChanged = false;
        }

        public void AddMeshColliders()
        {
            ContainerDisplay.SlotDisplays.ForEach((slotDisplay) => { slotDisplay.AddMeshColliders(); });
        }

        public void AddBox2DColliders()
        {
            ContainerDisplay.SlotDisplays.ForEach((slotDisplay) => { slotDisplay.AddBox2DColliders(); });
        }
    }
}
