/*
 * Lets a slot's container expose its Unity transform and a replaceable list of per-slot displays.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Display
{
    public interface ISlotContainerDisplay
    {
        Transform UnityTransform { get; }

        List<ISlotDisplay> SlotDisplays { get; set; }
    }
}
