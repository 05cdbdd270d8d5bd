// Plain stand-in for the Unity engine's Resources: text assets are the files in the build's
// Resources folder (src/Resources), objects are those the host registered under a path
// (EngineHost.Register), and any other art is a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; private set; }
        /// <summary>
        /// Re-encodes text as UTF-8, so a binary .bytes file is not returned byte for byte; Unity
        /// gives the file's raw bytes.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        static readonly string[] TextExtensions = { ".csv", ".txt", ".json", ".xml", ".bytes" };
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            var registered = EngineHost.Resource(path);
            if (registered != null)
                return type.IsInstanceOfType(registered) ? registered
                    : registered is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                var file = TextExtensions.Select(e => Path.Combine(Folder, path + e)).FirstOrDefault(File.Exists);
                if (file != null) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            // Art that is neither registered nor found gives a blank placeholder below, kept per
            // type and path; Unity returns null for a missing asset.
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(TextAsset))
                return null;
            Object art;
            string key = type.FullName + ":" + path;
            if (!placeholders.TryGetValue(key, out art) || !art)
            {
                art = (Object)Activator.CreateInstance(type, true);
                art.name = path.Substring(path.LastIndexOf('/') + 1);
                placeholders[key] = art;
            }
            return art;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = EngineHost.Resources().Where(r => r.Key.StartsWith(path + "/")).Select(r => r.Value).OfType<T>().ToList();
            if (typeof(T) == typeof(TextAsset) && Directory.Exists(Path.Combine(Folder, path)))
                foreach (var f in Directory.GetFiles(Path.Combine(Folder, path)))
                    found.Add((T)(Object)new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) });
            return found.ToArray();
        }

        /// <summary>
        /// Unloads nothing and is already done; Unity frees unused assets here.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }
}
