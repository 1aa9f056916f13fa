// Stand-in for Unity's UnityEngine.Renderer and MeshRenderer: plain headless replacements (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }

        // World-space box around the MeshFilter's mesh bounds, as Unity computes it.
        public Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                if (filter == null || filter.sharedMesh == null)
                    return new Bounds(transform.position, Vector3.zero);
                Bounds local = filter.sharedMesh.bounds;
                Matrix4x4 m = transform.localToWorldMatrix;
                Vector3 lo = local.min, hi = local.max;
                var world = new Bounds(m.MultiplyPoint(lo), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    world.Encapsulate(m.MultiplyPoint(new Vector3(
                        (i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z)));
                }
                return world;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }
}
