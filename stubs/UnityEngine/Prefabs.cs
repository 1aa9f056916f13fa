// Stand-in for Unity's prefab assets: builds object trees from the stand-in's .prefab JSON form and clones them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Prefabs
    {
        internal static bool building;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        const BindingFlags Members = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static GameObject Build(JsonElement node)
        {
            bool was = building;
            building = true;
            try
            {
                var pending = new List<KeyValuePair<Component, JsonElement>>();
                var root = Create(node, null, pending);
                foreach (var p in pending)
                    Bind(p.Key, p.Value, root);
                root.prefabNode = node;
                return root;
            }
            finally
            {
                building = was;
            }
        }

        /// <summary>
        /// Unity's Instantiate copies any object as it currently is; this one only rebuilds a
        /// loaded prefab from its stored JSON, so changes made to the original after loading do not
        /// reach the clone.
        /// </summary>
        internal static Object Instantiate(Object original)
        {
            var go = original as GameObject ?? ((Component)original).gameObject;
            if (go.prefabNode == null)
                throw new NotSupportedException("Instantiate: only prefabs loaded with Resources.Load can be cloned: " + go.name);
            var clone = Build((JsonElement)go.prefabNode);
            clone.name = go.name + "(Clone)";
            Engine.AddToScene(clone);
            return original is GameObject ? (Object)clone : clone.components[go.components.IndexOf((Component)original)];
        }

        static GameObject Create(JsonElement node, Transform parent, List<KeyValuePair<Component, JsonElement>> pending)
        {
            var go = new GameObject(node.GetProperty("name").GetString());
            JsonElement v;
            if (node.TryGetProperty("rect", out v))
                go.AddComponent<RectTransform>().size = (Vector2)Convert(v, typeof(Vector2), null);
            var t = go.transform;
            t.SetParent(parent, false);
            if (node.TryGetProperty("position", out v))
                t.localPosition = (Vector3)Convert(v, typeof(Vector3), null);
            if (node.TryGetProperty("scale", out v))
                t.localScale = (Vector3)Convert(v, typeof(Vector3), null);
            if (node.TryGetProperty("active", out v) && !v.GetBoolean())
                go.SetActive(false);
            if (node.TryGetProperty("components", out v))
            {
                var listed = new List<Component>();
                foreach (var c in v.EnumerateArray())
                {
                    var type = FindType(c.GetProperty("type").GetString());
                    var component = go.components.Find(x => x.GetType() == type && !listed.Contains(x)) ?? go.AddComponent(type);
                    listed.Add(component);
                    pending.Add(new KeyValuePair<Component, JsonElement>(component, c));
                }
            }
            if (node.TryGetProperty("children", out v))
            {
                foreach (var child in v.EnumerateArray())
                    Create(child, t, pending);
            }
            return go;
        }

        static Type FindType(string name)
        {
            Type type;
            if (!types.TryGetValue(name, out type))
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    type = type ?? assembly.GetType(name);
                types[name] = type ?? throw new InvalidOperationException("Prefab: no type " + name);
            }
            return type;
        }

        static void Bind(Component component, JsonElement node, GameObject root)
        {
            JsonElement v;
            if (node.TryGetProperty("fields", out v))
            {
                foreach (var field in v.EnumerateObject())
                    Set(component, field.Name, field.Value, root);
            }
            if (node.TryGetProperty("events", out v))
            {
                foreach (var e in v.EnumerateObject())
                {
                    var unityEvent = (UnityEventBase)Member(component.GetType(), e.Name, (f, p) => f != null ? f.GetValue(component) : p.GetValue(component));
                    foreach (var call in e.Value.EnumerateArray())
                        unityEvent.AddPersistentListener(Listener(call, root));
                }
            }
        }

        static Action<object> Listener(JsonElement call, GameObject root)
        {
            var target = Resolve(call.GetProperty("target").GetString(), root);
            string method = call.GetProperty("method").GetString();
            JsonElement argNode;
            bool hasArg = call.TryGetProperty("arg", out argNode);
            return value =>
            {
                // Unity binds a persistent call to the one component stored with it; here the call
                // goes to the first component on the target object that has a method of that name,
                // so two components sharing a method name resolve to whichever comes earlier in
                // the component list.
                foreach (var c in target.components.ToArray())
                {
                    var methods = Array.FindAll(c.GetType().GetMethods(), m => m.Name == method);
                    if (methods.Length == 0)
                        continue;
                    var one = Array.Find(methods, m => m.GetParameters().Length == 1);
                    if (one != null && (hasArg || value != null))
                    {
                        var type = one.GetParameters()[0].ParameterType;
                        one.Invoke(c, new[] { hasArg ? Convert(argNode, type, root) : value });
                    }
                    else
                        Array.Find(methods, m => m.GetParameters().Length == 0).Invoke(c, null);
                    return;
                }
                throw new InvalidOperationException("Prefab event: no method " + method + " on " + target.name);
            };
        }

        static T Member<T>(Type type, string name, Func<FieldInfo, PropertyInfo, T> use)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Members);
                if (f != null)
                    return use(f, null);
                var p = t.GetProperty(name, Members);
                if (p != null)
                    return use(null, p);
            }
            throw new InvalidOperationException("Prefab: no member " + name + " on " + type.Name);
        }

        static void Set(object target, string name, JsonElement value, GameObject root)
        {
            // Unity fills only public fields and fields marked SerializeField from a prefab; this
            // sets any declared field or property, private ones included, found on the type or a
            // base type.
            Member(target.GetType(), name, (f, p) =>
            {
                if (f != null)
                    f.SetValue(target, Convert(value, f.FieldType, root));
                else
                    p.SetValue(target, Convert(value, p.PropertyType, root));
                return true;
            });
        }

        static GameObject Resolve(string path, GameObject root)
        {
            var t = path.Length == 0 ? root.transform : root.transform.Find(path);
            if (t == null)
                throw new InvalidOperationException("Prefab: no object " + path + " under " + root.name);
            return t.gameObject;
        }

        static float ElementAsFloat(JsonElement v, int i) { return v[i].GetSingle(); }

        static object Convert(JsonElement v, Type type, GameObject root)
        {
            JsonElement r;
            if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("ref", out r))
            {
                var go = Resolve(r.GetString(), root);
                if (type == typeof(GameObject))
                    return go;
                return typeof(Transform).IsAssignableFrom(type) ? go.transform : go.GetComponent(type);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in v.EnumerateArray())
                    list.Add(Convert(item, type.GetGenericArguments()[0], root));
                return list;
            }
            if (type.IsEnum)
                return Enum.Parse(type, v.GetString());
            if (type == typeof(Vector2))
                return new Vector2(ElementAsFloat(v, 0), ElementAsFloat(v, 1));
            if (type == typeof(Vector3))
                return new Vector3(ElementAsFloat(v, 0), ElementAsFloat(v, 1), ElementAsFloat(v, 2));
            return System.Convert.ChangeType(v.GetDouble(), type);
        }
    }
}
