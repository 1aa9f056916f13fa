// Stand-in for Unity's UnityEngine.Resources and TextAsset: loads files under the resources folder by type.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        /// <summary>
        /// Only text is offered; Unity's TextAsset also exposes the raw bytes.
        /// </summary>
        public string text { get; internal set; }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        internal static string root;
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>
        /// Unity's version returns an AsyncOperation and frees only unreferenced assets; here the
        /// whole cache is dropped, so a later Load builds new objects even for assets still in use.
        /// </summary>
        public static void UnloadUnusedAssets() { cache.Clear(); }

        internal static void Reset(string resourcesPath)
        {
            root = resourcesPath;
            cache.Clear();
        }

        static string[] Extensions(Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                return new[] { ".prefab" };
            if (type == typeof(TextAsset))
                return new[] { ".json", ".txt" };
            if (type == typeof(Mesh))
                return new[] { ".obj" };
            if (type == typeof(AudioClip))
                return new[] { ".wav" };
            if (type == typeof(Texture2D))
                return new[] { ".png" };
            return new[] { ".prefab", ".json", ".txt", ".obj", ".wav", ".png" };
        }

        static Object Load(string path, Type type)
        {
            foreach (var extension in Extensions(type))
            {
                string file = Path.Combine(root, path + extension);
                if (!File.Exists(file))
                    continue;
                Object asset;
                if (!cache.TryGetValue(file, out asset))
                {
                    asset = Read(file, extension);
                    asset.name = Path.GetFileNameWithoutExtension(file);
                    cache[file] = asset;
                }
                var go = asset as GameObject;
                return go != null && type != typeof(GameObject) && type != typeof(Object) ? go.GetComponent(type) : asset;
            }
            return null;
        }

        static Object Read(string file, string extension)
        {
            switch (extension)
            {
                case ".prefab":
                    return Prefabs.Build(JsonDocument.Parse(File.ReadAllText(file)).RootElement.Clone());
                case ".obj":
                    return ReadObj(file);
                case ".wav":
                    return ReadWav(File.ReadAllBytes(file));
                case ".png":
                    return ReadPng(File.ReadAllBytes(file));
                default:
                    return new TextAsset { text = File.ReadAllText(file) };
            }
        }

        // "v x y z" and "f a b c ..." lines; faces are fanned into triangles.
        static Mesh ReadObj(string file)
        {
            var vertices = new List<Vector3>();
            var triangles = new List<int>();
            foreach (var line in File.ReadAllLines(file))
            {
                var p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length > 0 && p[0] == "v")
                    vertices.Add(new Vector3(Float(p[1]), Float(p[2]), Float(p[3])));
                else if (p.Length > 0 && p[0] == "f")
                {
                    for (int i = 3; i < p.Length; i++)
                    {
                        triangles.Add(int.Parse(p[1]) - 1);
                        triangles.Add(int.Parse(p[i - 1]) - 1);
                        triangles.Add(int.Parse(p[i]) - 1);
                    }
                }
            }
            var mesh = new Mesh();
            mesh.vertices = vertices.ToArray();
            mesh.triangles = triangles.ToArray();
            mesh.IsAsset = true;
            return mesh;
        }

        static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        // Length = size of the "data" chunk / byte rate of the "fmt " chunk.
        static AudioClip ReadWav(byte[] b)
        {
            int byteRate = 0, dataSize = 0;
            for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4) + (BitConverter.ToInt32(b, i + 4) & 1))
            {
                string id = Encoding.ASCII.GetString(b, i, 4);
                if (id == "fmt ")
                    byteRate = BitConverter.ToInt32(b, i + 16);
                else if (id == "data")
                    dataSize = BitConverter.ToInt32(b, i + 4);
            }
            return new AudioClip("", byteRate > 0 ? (float)dataSize / byteRate : 0f);
        }

        /// <summary>
        /// Only the width and height are read from the PNG header; no pixel data is decoded, unlike
        /// Unity's image loading.
        /// </summary>
        internal static Texture2D ReadPng(byte[] b)
        {
            if (b == null || b.Length < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G')
                return new Texture2D(8, 8);
            Func<int, int> big = i => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
            return new Texture2D(big(16), big(20));
        }
    }
}
