// Stand-in for the Unity engine's Resources, TextAsset and AssetBundle (outside code, not rebuilt).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data;
        public TextAsset() { data = new byte[0]; }
        internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly string[] TextExtensions = { ".json", ".txt", ".xml", ".htm", ".html", ".bytes", ".csv" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string folder;

        internal static void ClearCache() { cache.Clear(); }

        static string Folder
        {
            get
            {
                if (folder == null) folder = Application.ProjectFolder("Resources") ?? "";
                return folder;
            }
        }

        public static Object Load(string path) { return Load(path, null); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string key = path + "|" + (systemTypeInstance != null ? systemTypeInstance.FullName : "");
            if (cache.TryGetValue(key, out Object cached) && !cached.destroyed) return cached;
            Object asset = LoadAsset(path, systemTypeInstance);
            cache[key] = asset;
            return asset;
        }

        static Object LoadAsset(string path, Type type)
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (type == null || type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in TextExtensions)
                {
                    string file = Path.Combine(Folder, path + ext);
                    if (File.Exists(file)) return new TextAsset(last, File.ReadAllBytes(file));
                }
                if (type == typeof(TextAsset)) return null;
            }
            // Unity gives null for a path it cannot find; here anything that is not a found text
            // file becomes a blank placeholder, and only a load typed exactly as TextAsset still
            // gives null.
            return Placeholder(last, type ?? PlaceholderType(path));
        }

        // The kind of asset an untyped Load gets for assets the project does not hold, by the game's folder/name conventions.
        static Type PlaceholderType(string path)
        {
            if (path.StartsWith("Materials/")) return typeof(Material);
            if (path.EndsWith("@half")) return typeof(Font);
            return typeof(GameObject);
        }

        // A blank asset (not in the scene) of the asked type, named after the path's last part.
        internal static Object Placeholder(string name, Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject)) return new GameObject(name, false);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name, false);
                return go.GetComponent(type) ?? go.AddComponent(type);
            }
            if (type.IsAbstract) type = type == typeof(Texture) ? typeof(Texture2D) : typeof(GameObject);
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        /// <summary>
        /// Frees nothing and hands back an operation already done, while Unity's unload completes
        /// asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.done = true; return op; }
    }

    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        readonly List<string> names = new List<string>();

        public Object mainAsset { get { return LoadAsset(name); } }

        public Object LoadAsset(string name) { return LoadAsset(name, null); }
        public Object LoadAsset(string name, Type type)
        {
            string key = name + "|" + (type != null ? type.FullName : "");
            if (assets.TryGetValue(key, out Object a) && !a.destroyed) return a;
            a = Resources.Load(name, type);
            // Unity gives null for a name not in the bundle; here such a name gets a placeholder.
            if (a == null) a = Resources.Placeholder(name.Substring(name.LastIndexOf('/') + 1), type ?? typeof(GameObject));
            assets[key] = a;
            if (!names.Contains(name.ToLowerInvariant())) names.Add(name.ToLowerInvariant());
            return a;
        }
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest r = new AssetBundleRequest { asset = LoadAsset(name, type) };
            // Finished at once, unlike Unity's request, which completes asynchronously.
            r.done = true;
            return r;
        }
        public string[] GetAllAssetNames() { return names.ToArray(); }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
