// Stand-in for Unity's UnityEngine.GameObject: plain headless replacement.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        internal bool keepOnLoad;
        internal object prefabNode;
        bool _active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            inScene = !Prefabs.building;
            if (inScene)
                Engine.roots.Add(transform);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get { return _active; } }

        public bool activeInHierarchy
        {
            get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == _active)
                return;
            bool was = activeInHierarchy;
            _active = value;
            Engine.ActivationChanged(this, was);
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Unity refuses to add a second Transform, or a second component of a type marked
        /// DisallowMultipleComponent, and logs an error and returns null; this stub has no such
        /// check and adds another instance.
        /// </summary>
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
                return ToRectTransform();
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.type) == null)
                    AddComponent(require.type);
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            c.Added();
            Engine.Added(c);
            return c;
        }

        RectTransform ToRectTransform()
        {
            var old = transform;
            var rt = old as RectTransform;
            if (rt != null)
                return rt;
            rt = new RectTransform();
            rt.gameObject = this;
            rt.Replace(old);
            components[components.IndexOf(old)] = rt;
            transform = rt;
            old.destroyed = true;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T)
                    return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (var c in components)
            {
                if (c is T)
                    list.Add((T)(object)c);
            }
            foreach (var child in transform.children)
                child.gameObject.Collect(list, includeInactive);
        }
    }
}
