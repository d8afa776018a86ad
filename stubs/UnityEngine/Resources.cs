// Stand-in for UnityEngine.Resources. Load reads Resources/<path> beside the program (setting
// UNITY_RESOURCES_DIR): "<path>.prefab" is a prefab in the stand-in's JSON format, a text file
// (.txt .json .xml .bytes .csv) is a TextAsset. Art that the project does not hold (sprites,
// textures, materials, audio, meshes) comes back as a blank placeholder of the type asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".xml", ".bytes", ".csv", ".lua", ".html", ".htm" };

        public static string Root
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("UNITY_RESOURCES_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "Resources") : dir;
            }
        }

        static string FindFile(string path, Func<string, bool> extOk)
        {
            string full = Path.Combine(Root, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.EnumerateFiles(dir, stem + ".*").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem && extOk(Path.GetExtension(f).ToLowerInvariant()));
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string key = type.FullName + ":" + path;
            if (s_Loaded.TryGetValue(key, out Object cached) && cached != null) return cached;
            Object result = LoadUncached(path, type);
            if (result != null) s_Loaded[key] = result;
            return result;
        }

        static Object LoadUncached(string path, Type type)
        {
            string name = Path.GetFileName(path);
            bool wantsAny = type == typeof(Object);
            if (wantsAny || typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type))
            {
                string prefab = FindFile(path, e => e == ".prefab");
                if (prefab != null)
                {
                    GameObject go = Prefabs.Read(File.ReadAllText(prefab), name);
                    return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
                }
            }
            if (wantsAny || type == typeof(TextAsset))
            {
                string text = FindFile(path, e => s_TextExtensions.Contains(e));
                if (text != null) return new TextAsset(File.ReadAllBytes(text)) { name = name };
            }
            // An art type that Placeholders.IsArt accepts gets a blank placeholder whether or not
            // any file exists; Unity returns null for a path it cannot find.
            if (Placeholders.IsArt(type)) return Placeholders.Create(type, name);
            if (wantsAny)
            {
                string marker = FindFile(path, e => Placeholders.ByExtension(e) != null);
                if (marker != null) return Placeholders.Create(Placeholders.ByExtension(Path.GetExtension(marker).ToLowerInvariant()), name);
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.EnumerateFiles(dir).Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f)))).Where(o => o != null).Distinct().ToArray();
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        /// <summary>
        /// Loads synchronously before returning, so the request carries its asset from the start;
        /// Unity's LoadAsync loads in the background over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest(Load(path, type));

        /// <summary>
        /// Unloads nothing and returns a fresh operation; Unity frees assets that nothing
        /// references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        /// <summary>
        /// Frees nothing in this stub; Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
    }

    public class ResourceRequest : AsyncOperation
    {
        public ResourceRequest(Object asset) { this.asset = asset; }
        public Object asset { get; }
    }
}
