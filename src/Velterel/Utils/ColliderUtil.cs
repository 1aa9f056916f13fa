/*
 * Tests whether a screen point hits a game object, through mesh colliders' renderer bounds in 3D,
 * or through 2D colliders where another object at a lower depth blocks it.
 */
using UnityEngine;

namespace Velterel.Utils
{
  public static class ColliderUtil
  {
    public static bool RaycastScreenPointWithBlocking(GameObject gameObject, bool use2D, float x, float y)
    {
      Vector3 point = Camera.main.ScreenToWorldPoint(new Vector3(x, y, 0));

      if (!use2D)
      {
        foreach (MeshCollider collider in gameObject.GetComponentsInChildren<MeshCollider>())
        {
          Bounds bounds = collider.GetComponent<Renderer>().bounds;
          // Uses the bounds' own depth, so only x and y decide; any child hit returns true.
          if (bounds.Contains(new Vector3(point.x, point.y, bounds.center.z)))
          {
            return true;
          }
        }
        return false;
      }

      float ownZ = float.MaxValue;
      float otherZ = float.MaxValue;
      foreach (Collider2D hit in Physics2D.OverlapPointAll(point))
      {
        if (IsPartOf(hit.transform, gameObject.transform))
        {
          ownZ = Mathf.Min(ownZ, hit.transform.position.z);
        }
        else
        {
          otherZ = Mathf.Min(otherZ, hit.transform.position.z);
        }
      }

      // Example: own collider at z 1 and another at z 0 gives 1 ≤ 0, false, so the other blocks;
      // equal depths go to the object, and no own hit returns false.
      return ownZ < float.MaxValue && ownZ <= otherZ;
    }

    /// <summary>
    /// Walks up the parents, so the owner counts as part of itself.
    /// </summary>
    private static bool IsPartOf(Transform transform, Transform owner)
    {
      for (; transform != null; transform = transform.parent)
      {
        if (transform == owner)
        {
          return true;
        }
      }
      return false;
    }
  }
}
