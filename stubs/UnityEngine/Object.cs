// Stand-in for Unity's UnityEngine.Object: plain headless replacement with Unity's null for destroyed objects.
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            return other is Object && this == (Object)other || other == null && IsNull(this);
        }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Prefabs.Instantiate(original);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
                Engine.Destroy(obj, Time.time + t);
        }

        /// <summary>
        /// Unity honours this only for root objects or their components and warns otherwise; here
        /// the topmost ancestor is marked instead.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var t = (target as GameObject ?? ((Component)target).gameObject).transform;
            while (t.parent != null)
                t = t.parent;
            t.gameObject.keepOnLoad = true;
        }
    }
}
