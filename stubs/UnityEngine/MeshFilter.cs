// Stand-in for Unity's UnityEngine.MeshFilter: plain headless replacement.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        Mesh _mesh;

        public Mesh sharedMesh
        {
            get { return _mesh; }
            set { _mesh = value; }
        }

        // As in Unity: reading `mesh` gives this object its own copy of a shared mesh or a loaded asset, once.
        public Mesh mesh
        {
            get
            {
                if (_mesh != null && _mesh.Owner != this)
                {
                    _mesh = _mesh.Copy();
                    _mesh.Owner = this;
                }
                return _mesh;
            }
            set
            {
                _mesh = value;
                if (value != null && !value.IsAsset)
                    value.Owner = this;
            }
        }
    }
}
