// Stand-in-only entry (not in Unity): the player and the tests drive the headless engine through it.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Test driver with no Unity counterpart. Reset clears the engine, prefs, time, input and
    /// resources, and fixes the screen at 1920 by 1080. Step runs whole frames and clears input
    /// after each one. Tap fires UI handlers directly, or else sends a touch that begins and ends
    /// over two frames at the collider's screen point. Find walks a slash-separated path through
    /// active objects only.
    /// </summary>
    public static class Player
    {
        public static void Reset(string persistentDataPath, string resourcesPath, string streamingAssetsPath)
        {
            Engine.Reset();
            PlayerPrefs.Reset();
            Time.Reset();
            Input.Clear();
            Resources.Reset(resourcesPath);
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            Application.streamingAssetsPath = streamingAssetsPath;
            Screen.width = 1920;
            Screen.height = 1080;
        }

        public static void RegisterScene(int index, Action build) { Engine.scenes[index] = build; }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                WWW.WaitFrame();
                Engine.Frame();
                Input.Clear();
            }
        }

        public static void Wait(float seconds) { Step((int)Math.Ceiling(seconds / Time.FrameTime - 1e-3)); }

        // A UI click (pointer down and click handlers, Button.onClick, Toggle flip) on an object that has
        // one, else a touch at its collider's screen point over two frames.
        public static bool Tap(string path)
        {
            var go = Find(path);
            if (go == null)
                return false;
            var handlers = Array.FindAll(go.components.ToArray(), c => c is Selectable || c is IPointerDownHandler || c is IPointerClickHandler);
            if (handlers.Length > 0)
                return Click(go, handlers);
            var colliders = go.GetComponentsInChildren<Collider2D>();
            Vector3 world = colliders.Length > 0 ? colliders[0].Center : go.transform.position;
            Vector2 point = Camera.main != null ? Camera.main.WorldToScreenPoint(world) : world;
            Touch(point, TouchPhase.Began);
            Step();
            Touch(point, TouchPhase.Ended);
            Step();
            return true;
        }

        static void Touch(Vector2 point, TouchPhase phase)
        {
            Input.current = new[] { new Touch { fingerId = 0, position = point, phase = phase } };
        }

        static bool Click(GameObject go, Component[] handlers)
        {
            foreach (var c in handlers)
            {
                if (c is Selectable && !((Selectable)c).IsInteractable())
                    return false;
            }
            var data = new PointerEventData();
            Safely(() =>
            {
                foreach (var c in handlers)
                {
                    if (c is IPointerDownHandler)
                        ((IPointerDownHandler)c).OnPointerDown(data);
                }
            });
            foreach (var c in handlers)
            {
                Safely(() =>
                {
                    if (c is Button)
                        ((Button)c).onClick.Invoke();
                    else if (c is Toggle)
                        ((Toggle)c).isOn = !((Toggle)c).isOn;
                    else if (c is IPointerClickHandler)
                        ((IPointerClickHandler)c).OnPointerClick(data);
                });
            }
            Step();
            return true;
        }

        static void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        public static void PressBack()
        {
            Input.keysDown.Add(KeyCode.Escape);
            Step();
        }

        public static void Resume()
        {
            Engine.Focus(false);
            Step();
            Engine.Focus(true);
            Step();
        }

        public static string Tree()
        {
            var sb = new StringBuilder();
            foreach (var root in Engine.roots.ToArray())
                Print(sb, root, 0);
            return sb.ToString();
        }

        static void Print(StringBuilder sb, Transform t, int depth)
        {
            if (!t.gameObject.activeSelf)
                return;
            sb.Append(' ', depth * 2).Append(t.name);
            foreach (var c in t.gameObject.components)
            {
                var textProperty = c.GetType().GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
                if (textProperty != null && textProperty.PropertyType == typeof(string))
                    sb.Append(" \"").Append(textProperty.GetValue(c)).Append('"');
            }
            sb.AppendLine();
            foreach (var child in t.children)
                Print(sb, child, depth + 1);
        }

        public static GameObject Find(string path)
        {
            var parts = path.Split('/');
            var t = Engine.roots.Find(r => r.name == parts[0] && r.gameObject.activeSelf);
            for (int i = 1; t != null && i < parts.Length; i++)
                t = t.children.Find(c => c.name == parts[i] && c.gameObject.activeSelf);
            return t == null ? null : t.gameObject;
        }
    }
}
