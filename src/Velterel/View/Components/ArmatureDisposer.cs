/*
 * Removes its armature from WorldClock.Clock when the GameObject is destroyed, undoing the Add in
 * ViewUtil.CreateMeshedBoneAnimation; Init must supply the armature first.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation;
using UnityEngine;

namespace Velterel.View.Components
{
  public class ArmatureDisposer : MonoBehaviour
  {
    private Armature _armature;

    public void Init(Armature armature)
    {
      _armature = armature;
    }

    private void OnDestroy()
    {
      WorldClock.Clock.Remove(_armature);
    }
  }
}
