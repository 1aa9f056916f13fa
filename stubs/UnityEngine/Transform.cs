// Stand-in for Unity's UnityEngine.Transform and RectTransform: plain headless hierarchy, no layout pass.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a parent link and an ordered child list for each transform, with top-level transforms
    /// of scene objects held in Engine.roots; world position, rotation and scale are computed on
    /// each read by walking up the parent chain.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        internal Transform()
        {
        }

        internal void Replace(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            children.AddRange(old.children);
            foreach (var child in children)
                child._parent = this;
            _parent = old._parent;
            var siblings = old.Siblings;
            int index = siblings.IndexOf(old);
            if (index >= 0)
                siblings[index] = this;
        }

        List<Transform> Siblings
        {
            get { return _parent != null ? _parent.children : gameObject.inScene ? Engine.roots : new List<Transform>(); }
        }

        internal void Detach()
        {
            Siblings.Remove(this);
            _parent = null;
        }

        public Transform parent { get { return _parent; } }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent)
                return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool was = gameObject.activeInHierarchy;
            Siblings.Remove(this);
            _parent = p;
            Siblings.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.ActivationChanged(gameObject, was);
        }

        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            // Unlike Unity, this multiplies scale per axis only and ignores any rotation between
            // parent and child.
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return _parent == null ? local : _parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 TransformPoint(Vector3 point) { return localToWorldMatrix.MultiplyPoint(point); }

        public Vector3 InverseTransformPoint(Vector3 point) { return worldToLocalMatrix.MultiplyPoint(point); }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public void SetAsFirstSibling()
        {
            Siblings.Remove(this);
            Siblings.Insert(0, this);
        }

        public void SetAsLastSibling()
        {
            Siblings.Remove(this);
            Siblings.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        internal Vector2 size;

        internal RectTransform()
        {
        }

        public Rect rect
        {
            // This stub has no pivot and always centers the rect on the origin, unlike Unity,
            // which places it around the RectTransform's pivot.
            get { return new Rect(-size.x / 2, -size.y / 2, size.x, size.y); }
        }

        public Vector2 offsetMin
        {
            get { return (Vector2)localPosition - size / 2; }
        }

        public Vector2 offsetMax { get { return offsetMin + size; } }
    }
}
