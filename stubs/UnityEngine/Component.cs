// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour: plain headless replacements.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Headless Component, Behaviour and MonoBehaviour: name and component lookups go to the
    /// GameObject, while enable changes, coroutines and invokes go to the Engine stub.
    /// </summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        internal virtual void Added()
        {
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (value == _enabled)
                    return;
                _enabled = value;
                if (awoken && gameObject.activeInHierarchy)
                    Engine.SetEnabled(this, value);
            }
        }

        internal bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine); }

        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

        public void Invoke(string methodName, float time) { Engine.invokes.Add((this, methodName, Time.time + time)); }
    }
}
