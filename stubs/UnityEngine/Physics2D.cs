// Stand-in for Unity's 2D colliders and Physics2D point queries (no physics simulation); MeshCollider is a marker.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        internal virtual bool Contains(Vector2 worldPoint) { return false; }

        internal Vector3 Center { get { return transform.TransformPoint(offset); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        // Unity sizes a new box to the object's renderer.
        internal override void Added()
        {
            var filter = GetComponent<MeshFilter>();
            if (GetComponent<Renderer>() != null && filter != null && filter.sharedMesh != null)
            {
                Bounds b = filter.sharedMesh.bounds;
                size = new Vector2(b.size.x, b.size.y);
                offset = new Vector2(b.center.x, b.center.y);
            }
        }

        internal override bool Contains(Vector2 worldPoint)
        {
            Vector3 p = transform.InverseTransformPoint(worldPoint);
            return System.Math.Abs(p.x - offset.x) <= size.x / 2 && System.Math.Abs(p.y - offset.y) <= size.y / 2;
        }
    }

    /// <summary>
    /// Memberless and a plain Component here; Unity's MeshCollider derives from Collider and has
    /// sharedMesh and convex.
    /// </summary>
    public sealed class MeshCollider : Component
    {
    }

    public static class Physics2D
    {
        /// <summary>
        /// Unity also offers layer-mask and depth overloads.
        /// </summary>
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            var found = new List<Collider2D>();
            foreach (var b in Engine.behaviours)
            {
                var c = b as Collider2D;
                if (c != null && !c.destroyed && c.isActiveAndEnabled && c.Contains(point))
                    found.Add(c);
            }
            found.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
            return found.ToArray();
        }
    }
}
