/*
 * Creates the per-slot GameObject, named "Slot " plus the slot name, with a RectTransform on UI
 * layers. ArmatureDisplay parents the slot displays under it. SlotDisplays stays null until
 * assigned through the interface.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Display
{
    public class SlotContainerDisplay : ISlotContainerDisplay
    {
        private Transform _transform;

        Transform ISlotContainerDisplay.UnityTransform
        {
            get { return _transform; }
        }

        List<ISlotDisplay> ISlotContainerDisplay.SlotDisplays { get; set; }

        public SlotContainerDisplay(string name, bool isUILayer)
        {
            var GO = new GameObject();
            GO.name = "Slot " + name;

            _transform = isUILayer ? GO.AddComponent<RectTransform>() : GO.transform;
        }
    }
}
