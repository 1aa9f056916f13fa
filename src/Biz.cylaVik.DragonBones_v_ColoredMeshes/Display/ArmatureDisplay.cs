/*
 * The Unity scene side of one armature. It creates a GameObject, using a RectTransform on UI
 * layers. On the first position update it parents every slot container, and each slot display
 * under its container. Later position updates copy each slot's global transform onto its
 * container's local position, rotation and scale. Display updates push pending color and
 * base-color changes to the slot displays and toggle container activity for visibility changes,
 * clearing each slot's flag afterwards.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;
using System.Collections.Generic;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Display
{
    public class ArmatureDisplay : IArmatureDisplay
    {
        private Transform _transform = null;

        /// <summary>
        /// Set once after the first parenting pass; slots added to the list afterwards are not
        /// parented by this class.
        /// </summary>
        bool _childrenParented = false;

        private bool _isUILayer;

        Transform IArmatureDisplay.UnityTransform
        {
            get { return _transform; }
        }

        public ArmatureDisplay(string armatureName, bool isUILayer)
        {
            var GO = new GameObject();
            GO.name = armatureName;
            _isUILayer = isUILayer;

            _transform = _isUILayer ? GO.AddComponent<RectTransform>() : GO.transform;
        }

        /// <summary>
        /// Both entry points do nothing while the transform is null.
        /// </summary>
        void IArmatureDisplay.UpdatePositions(List<Slot> slots, float zDepth)
        {
            if(_transform != null)
            {
                AddChildrenIfNotYet(slots);
                UpdateTransforms(slots, zDepth);
            }
        }

        void IArmatureDisplay.UpdateDisplay(List<Slot> slots, bool updateColors = true)
        {
            if(_transform != null)
            {
                if(updateColors)
                {
                    UpdateColors(slots);
                }
                UpdateVisibility(slots);
            }
        }

        private void AddChildrenIfNotYet(List<Slot> slots)
        {
            if (!_childrenParented)
            {
                for (int i = 0; i < slots.Count; ++i)
                {
                    var slot = slots[i];
                    var slotContainerDisplay = slot.ContainerDisplay;
                    // Passing false keeps each child's local position, rotation and scale rather
                    // than its world placement.
                    slotContainerDisplay.UnityTransform.SetParent(_transform, false);

                    for (int j = 0; j < slotContainerDisplay.SlotDisplays.Count; ++j)
                    {
                        var slotDisplay = slotContainerDisplay.SlotDisplays[j];
                        slotDisplay.UnityTransform.SetParent(slotContainerDisplay.UnityTransform, false);
                    }
                }

                _childrenParented = true;
            }
        }

        private void UpdateTransforms(List<Slot> slots, float zDepth)
        {
            foreach (var slot in slots)
            {
                var slotTransform = slot.ContainerDisplay.UnityTransform;

                // UI layers use data units directly; elsewhere 100 data units make one Unity unit.
                // Y is negated because the data's y axis runs opposite to Unity's.
                float x = _isUILayer ? slot.TransformGlobal.X : slot.TransformGlobal.X * 0.01f;
                float y = _isUILayer ? -slot.TransformGlobal.Y : -slot.TransformGlobal.Y * 0.01f;

                // With zDepth 10 and 4 slots, ZOrder 0 gives 10·(1 − 1/4) = 7.5 and ZOrder 3 gives
                // 0. Higher ZOrder therefore sits nearer z 0, unless the slot carries its own
                // out-of-order z.
                float z = slot.HasOutOfOrderZ ? slot.OutOfOrderZ : zDepth * (1 - (1f + slot.ZOrder) / slots.Count);

                slotTransform.localPosition = new Vector3(x, y, z);
                // Converts radians to degrees and negates the angle to match the flipped y axis;
                // only SkewX sets the rotation.
                slotTransform.localRotation = Quaternion.Euler(0, 0, -slot.TransformGlobal.SkewX * 57.29578f);
                slotTransform.localScale = new Vector3(slot.TransformGlobal.ScaleX, slot.TransformGlobal.ScaleY, 1f);
            }
        }

        /// <summary>
        /// Each flag is cleared only after every display in that slot has received the color.
        /// </summary>
        private void UpdateColors(List<Slot> slots)
        {
            foreach (var slot in slots)
            {
                if (slot.IsColorChanged)
                {
                    foreach (var slotDisplay in slot.ContainerDisplay.SlotDisplays)
                    {
                        slotDisplay.ChangeColor(slot.Color);
                    }
                    slot.MarkColorAsApplied();
                }

                if (slot.IsBaseColorChanged)
                {
                    foreach (var slotDisplay in slot.ContainerDisplay.SlotDisplays)
                    {
                        slotDisplay.ChangeBaseColor(slot.BaseColor);
                    }
                    slot.MarkBaseColorAsApplied();
                }
            }
        }

        /// <summary>
        /// Visibility is applied by activating or deactivating the slot's container GameObject,
        /// which hides all of its displays together.
        /// </summary>
        private void UpdateVisibility(List<Slot> slots)
        {
            foreach (var slot in slots)
            {
                if (slot.IsVisibilityChanged)
                {
                    slot.ContainerDisplay.UnityTransform.gameObject.SetActive(slot.IsVisible);
                    slot.MarkVisibilityAsApplied();
                }
            }
        }
    }
}
