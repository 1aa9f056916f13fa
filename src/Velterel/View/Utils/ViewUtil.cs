/*
 * View factory helpers. One builds a DragonBones armature from files under a path and adds it to
 * WorldClock.Clock. One instantiates a Resources prefab under a parent. Others create a coloured
 * quad, or any mesh, as a new GameObject with a vertex-colour shader material.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Core;
using UnityEngine;

namespace Velterel.View.Utils
{
  public static class ViewUtil
  {
    public static Armature CreateMeshedBoneAnimation(string path, string name, bool IsHavePreload = false, string preloadPath = "", bool IsSettable = false)
    {
      Constants.BoneAnimations.MetaData metaData = Constants.BoneAnimations.MetaData.GetFor(name);

      var factory = new ArmatureFactory(path, path + Constants.CommonPathes.TextureAtlasFileName,
        path + Constants.CommonPathes.TextureFileName, IsSettable);
      // With a preload, the skeleton file comes from preloadPath, while the atlas and texture
      // still come from path.
      Armature armature = factory.BuildArmature(metaData.ArmatureName, metaData.SkeletonName,
        (IsHavePreload ? preloadPath : path) + Constants.CommonPathes.SkeletonFileName);

      // The armature stays on the clock until removed, which ArmatureDisposer does when its object
      // is destroyed.
      WorldClock.Clock.Add(armature);
      return armature;
    }

    public static T Instantiate<T>(string prefabPath, Transform parent, bool setAsFirstSibling) where T : Component
    {
      T instance = Object.Instantiate(Resources.Load<T>(prefabPath));
      // false keeps the prefab's local position, rotation and scale under the new parent instead
      // of its world placement.
      instance.transform.SetParent(parent, false);
      if (setAsFirstSibling)
      {
        instance.transform.SetAsFirstSibling();
      }
      return instance;
    }

    public static GameObject CreateQuadWith(string name, Color color, float width, float height, Vector2 pivot)
    {
      Mesh mesh = MeshUtil.CreateQuadMesh(new Vector2(width, height), pivot);
      MeshUtil.ChangeVerticesColor(mesh, color);
      return CreateSimpleMesh(name, mesh);
    }

    public static GameObject CreateSimpleMesh(string name, Mesh mesh)
    {
      var gameObject = new GameObject(name);
      MeshUtil.ApplyMeshFor(mesh, gameObject, new Material(Shader.Find(Constants.ShaderNames.OnlyVerticesColor)));
      return gameObject;
    }
  }
}
