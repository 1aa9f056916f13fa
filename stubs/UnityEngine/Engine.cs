// Stand-in for Unity's player loop: scene objects, life cycle by reflection, coroutines, invokes and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for Unity's player loop, with static lists of roots, behaviours, coroutines,
    /// pending invokes and timed destroys. Frame loads any pending scene and advances Time. It then
    /// runs, in this order: Start on newly awoken behaviours, Update, the ordinary coroutine pass,
    /// due invokes, LateUpdate, the WaitForEndOfFrame pass and due destroys. Messages are found by
    /// reflection from the runtime type up to Behaviour and cached per name and argument count, and
    /// their exceptions are logged rather than thrown. A coroutine is never resumed twice in one
    /// pass, and it stops once its owner's object goes inactive.
    /// </summary>
    internal static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int pendingScene = -1;
        static int tick;

        internal static void Reset()
        {
            foreach (var root in roots.ToArray())
                DestroyNow(root.gameObject);
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            scenes.Clear();
            pendingScene = -1;
        }

        static MethodInfo Find(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            MethodInfo found;
            if (!methods.TryGetValue(key, out found))
            {
                const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                for (var t = type; found == null && t != typeof(Behaviour); t = t.BaseType)
                    found = Array.Find(t.GetMethods(Flags), m => m.Name == name && m.GetParameters().Length == parameterCount);
                methods[key] = found;
            }
            return found;
        }

        internal static void Call(Behaviour b, string name, params object[] args)
        {
            var m = Find(b.GetType(), name, args.Length);
            try
            {
                if (m != null)
                    m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Added(Component c)
        {
            var b = c as Behaviour;
            if (b == null || !c.gameObject.inScene)
                return;
            behaviours.Add(b);
            if (c.gameObject.activeInHierarchy)
                Awake(b);
        }

        static void Awake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed)
                SetEnabled(b, true);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (value != b.enableCalled)
            {
                b.enableCalled = value;
                Call(b, value ? "OnEnable" : "OnDisable");
            }
        }

        // Moves a hierarchy built off-scene (an instantiated prefab) into the scene.
        internal static void AddToScene(GameObject go)
        {
            roots.Add(go.transform);
            Register(go);
            if (go.activeSelf)
                Activate(go);
        }

        static void Register(GameObject go)
        {
            go.inScene = true;
            foreach (var c in go.components)
            {
                if (c is Behaviour)
                    behaviours.Add((Behaviour)c);
            }
            foreach (var child in go.transform.children)
                Register(child.gameObject);
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            if (!go.inScene || go.destroyed)
                return;
            bool now = go.activeInHierarchy;
            if (now && !was)
                Activate(go);
            else if (was && !now)
                Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is Behaviour && go.activeInHierarchy)
                    Awake((Behaviour)c);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf && go.activeInHierarchy)
                    Activate(child.gameObject);
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                var b = c as Behaviour;
                if (b != null)
                {
                    StopCoroutines(b, null);
                    SetEnabled(b, false);
                }
            }
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                    Deactivate(child.gameObject);
            }
        }

        internal static void Destroy(Object obj, float due) { destroys.Add(new KeyValuePair<Object, float>(obj, due)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = obj as Component;
                var b = c as Behaviour;
                if (b != null)
                    Ending(b);
                if (c != null)
                    c.gameObject.components.Remove(c);
                obj.destroyed = true;
                return;
            }
            if (go.inScene && go.activeInHierarchy)
                Deactivate(go);
            Ending(go);
            go.transform.Detach();
            MarkDestroyed(go);
        }

        static void Ending(Behaviour b)
        {
            StopCoroutines(b, null);
            SetEnabled(b, false);
            if (b.awoken)
                Call(b, "OnDestroy");
        }

        static void Ending(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is Behaviour)
                    Ending((Behaviour)c);
            }
            foreach (var child in go.transform.children.ToArray())
                Ending(child.gameObject);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components)
                c.destroyed = true;
            foreach (var child in go.transform.children)
                MarkDestroyed(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.inScene || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Behaviour owner, IEnumerator routine)
        {
            foreach (var c in coroutines)
            {
                if (c.owner == owner && (routine == null || c.routine == routine))
                    c.done = true;
            }
        }

        static void Advance(Coroutine c)
        {
            bool more = false;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (!more)
            {
                c.done = true;
                foreach (var parent in coroutines.ToArray())
                {
                    if (parent.wait == c && !parent.done)
                        Advance(parent);
                }
                return;
            }
            c.wait = c.routine.Current;
            c.tick = tick;
            var seconds = c.wait as WaitForSeconds;
            if (seconds != null)
                c.resumeAt = Time.time + seconds.seconds;
            var nested = c.wait as IEnumerator;
            if (nested != null)
                c.wait = StartCoroutine(c.owner, nested);
            var waited = c.wait as Coroutine;
            if (waited != null && waited.done)
                Advance(c);
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.tick == tick)
                return false;
            if (c.wait is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame)
                return false;
            if (c.wait is WaitForSeconds)
                return Time.time >= c.resumeAt - 1e-4f;
            if (c.wait is Coroutine)
                return ((Coroutine)c.wait).done;
            if (c.wait is WWW)
                return ((WWW)c.wait).isDone;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            tick++;
            foreach (var c in coroutines.ToArray())
            {
                if (!c.done && (c.owner == null || !c.owner.gameObject.activeInHierarchy))
                    c.done = true;
                if (!c.done && Ready(c, endOfFrame))
                    Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (Time.time >= i.due - 1e-4f && invokes.Remove(i) && i.target != null)
                    Call(i.target, i.method);
            }
        }

        static void RunDestroys()
        {
            foreach (var d in destroys.ToArray())
            {
                if (Time.time >= d.Value - 1e-4f && destroys.Remove(d))
                    DestroyNow(d.Key);
            }
        }

        static void LoadScene(int index)
        {
            pendingScene = -1;
            foreach (var root in roots.ToArray())
            {
                if (!root.gameObject.keepOnLoad)
                    DestroyNow(root.gameObject);
            }
            scenes[index]();
        }

        static void ForEachBehaviour(string method, bool needStarted)
        {
            behaviours.RemoveAll(b => b.destroyed);
            foreach (var b in behaviours.ToArray())
            {
                if (!b.destroyed && b.isActiveAndEnabled && b.awoken && b.started == needStarted)
                {
                    if (!needStarted)
                        b.started = true;
                    Call(b, method);
                }
            }
        }

        internal static void Frame()
        {
            if (pendingScene >= 0)
                LoadScene(pendingScene);
            Time.Advance();
            ForEachBehaviour("Start", false);
            ForEachBehaviour("Update", true);
            RunCoroutines(false);
            RunInvokes();
            ForEachBehaviour("LateUpdate", true);
            RunCoroutines(true);
            RunDestroys();
        }

        internal static void Focus(bool focus)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (!b.destroyed && b.isActiveAndEnabled)
                    Call(b, "OnApplicationFocus", focus);
            }
        }
    }
}
