/*
 * Contract for one slot's rendered piece: colour and base colour, world bounds, collider creation,
 * and an optional nested child armature.
 */
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Display
{
    public interface ISlotDisplay
    {
        Transform UnityTransform { get; }

        bool IsChildArmature { get; }

        Armature ChildArmature { get; }

        void ChangeColor(Color color);

        void ChangeBaseColor(Color color);

        Bounds GetWorldBounds();

        void AddMeshColliders();

        void AddBox2DColliders();
    }
}
