// Stand-in for Unity's UnityEngine.Mesh: plain headless replacement (data only; arrays copied in and out as in Unity).
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        int[] _triangles = new int[0];
        Color[] _colors = new Color[0];
        Vector2[] _uv = new Vector2[0];

        internal MeshFilter Owner;
        internal bool IsAsset;

        public Bounds bounds { get; private set; }

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set
            {
                _vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public int[] triangles
        {
            get { return (int[])_triangles.Clone(); }
            // Unity rejects a triangle array whose indices reach past the vertex count and logs an
            // error; this setter stores any indices unchecked.
            set { _triangles = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])_colors.Clone(); }
            set { _colors = value == null ? new Color[0] : (Color[])value.Clone(); }
        }

        /// <summary>
        /// Read-only here; Unity's colors32 can also be set.
        /// </summary>
        public Color32[] colors32
        {
            get { return Array.ConvertAll(_colors, c => (Color32)c); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set { _uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _triangles = new int[0];
            _colors = new Color[0];
            _uv = new Vector2[0];
            bounds = new Bounds();
        }

        void RecalculateBounds()
        {
            if (_vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            var b = new Bounds(_vertices[0], Vector3.zero);
            foreach (Vector3 v in _vertices)
                b.Encapsulate(v);
            bounds = b;
        }

        internal Mesh Copy()
        {
            var copy = (Mesh)MemberwiseClone();
            copy.name = name + " Instance";
            copy.Owner = null;
            copy.IsAsset = false;
            return copy;
        }
    }
}
