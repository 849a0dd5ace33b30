// Stand-in for UnityEngine.Resources (engine not present): assets registered in code first, then files under RootPath (JSON ScriptableObjects, .wav as AudioClip, other files as TextAsset); the loaded ones are listed by type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Loads assets by path (no extension): registered ones first, then files under RootPath.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static string s_rootPath;

        /// <summary>Stand-in only: the folder the files load from (default: Resources beside the program).</summary>
        public static string RootPath
        {
            get { return s_rootPath ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set { s_rootPath = value; }
        }

        /// <summary>Stand-in only: makes an asset built in code loadable at the path; a GameObject becomes a prefab (never active, gets no messages).</summary>
        public static void Register(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go != null)
            {
                go.transform.root.gameObject.m_prefab = true;
            }
            s_registered[Normalize(path)] = asset;
        }

        /// <summary>The asset at the path, or null.</summary>
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>The asset at the path as T, or null (a prefab asked as a component type gives its component).</summary>
        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>The asset at the path of the type, or null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            Object asset;
            if (s_registered.TryGetValue(path, out asset))
            {
                return AsType(asset, systemTypeInstance);
            }
            string folder = Path.Combine(RootPath, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            string fileName = Path.GetFileName(path);
            foreach (string file in Directory.GetFiles(folder))
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(file), fileName, StringComparison.OrdinalIgnoreCase))
                {
                    Object loaded = LoadFile(file, systemTypeInstance);
                    if (loaded != null)
                    {
                        return loaded;
                    }
                }
            }
            return null;
        }

        /// <summary>Every asset of type T in the folder and its subfolders.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = Normalize(path);
            List<T> found = new List<T>();
            foreach (KeyValuePair<string, Object> pair in s_registered)
            {
                T asset = AsType(pair.Value, typeof(T)) as T;
                if (asset != null && (path.Length == 0 || pair.Key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase)))
                {
                    found.Add(asset);
                }
            }
            string folder = Path.Combine(RootPath, path);
            if (Directory.Exists(folder))
            {
                string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string file in files)
                {
                    T asset = LoadFile(file, typeof(T)) as T;
                    if (asset != null)
                    {
                        found.Add(asset);
                    }
                }
            }
            return found.ToArray();
        }

        /// <summary>Every loaded object of type T that is not destroyed: the assets registered or loaded here (scene objects are not searched).</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<Object> assets = new List<Object>(s_registered.Values);
            assets.AddRange(s_loaded.Values);
            List<T> found = new List<T>();
            foreach (Object asset in assets)
            {
                T t = asset as T;
                if (t != null)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        /// <summary>Loads the asset; the request is done on the next frame.</summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            ResourceRequest request = AsyncOperation.DoneNextFrame(new ResourceRequest());
            request.m_asset = Load(path, typeof(T));
            return request;
        }

        /// <summary>Forgets the loaded asset, so the next Load reads it again.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(s_loaded))
            {
                if (ReferenceEquals(pair.Value, assetToUnload))
                {
                    s_loaded.Remove(pair.Key);
                }
            }
        }

        /// <summary>Nothing to free here; the operation is done on the next frame.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            return AsyncOperation.DoneNextFrame(new AsyncOperation());
        }

        internal static void Reset()
        {
            s_registered.Clear();
            s_loaded.Clear();
        }

        private static string Normalize(string path)
        {
            return (path ?? string.Empty).Replace('\\', '/').Trim('/');
        }

        private static Object AsType(Object asset, Type type)
        {
            if (asset == null || type.IsInstanceOfType(asset))
            {
                return asset;
            }
            GameObject go = asset as GameObject;
            return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        /// <summary>A .wav file is an AudioClip; a .json file holding "$type" (or asked as a ScriptableObject type) is that ScriptableObject; any other file, or one asked as TextAsset, a TextAsset. Loaded once, then cached.</summary>
        private static Object LoadFile(string file, Type type)
        {
            bool json = string.Equals(Path.GetExtension(file), ".json", StringComparison.OrdinalIgnoreCase);
            bool asText = !json || type == typeof(TextAsset);
            string key = file + (asText ? "|text" : "|asset");
            Object asset;
            if (!s_loaded.TryGetValue(key, out asset) || asset == null)
            {
                if (string.Equals(Path.GetExtension(file), ".wav", StringComparison.OrdinalIgnoreCase))
                {
                    // A PCM .wav (the blank placeholder clips) loads as an AudioClip of its length; nothing is decoded.
                    byte[] wav = File.ReadAllBytes(file);
                    int channels = BitConverter.ToInt16(wav, 22);
                    int frames = BitConverter.ToInt32(wav, 40) / (channels * BitConverter.ToInt16(wav, 34) / 8);
                    asset = AudioClip.Create(Path.GetFileNameWithoutExtension(file), frames, channels, BitConverter.ToInt32(wav, 24), false);
                }
                else if (asText)
                {
                    asset = new TextAsset(File.ReadAllBytes(file));
                    asset.name = Path.GetFileNameWithoutExtension(file);
                }
                else
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                    {
                        bool typed = doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("$type", out _);
                        if (!typed && !typeof(ScriptableObject).IsAssignableFrom(type))
                        {
                            return AsType(LoadFile(file, typeof(TextAsset)), type);
                        }
                        asset = Cloner.ReadScriptableObject(doc.RootElement, type, Path.GetFileNameWithoutExtension(file), so => s_loaded[key] = so);
                    }
                }
                if (asset == null)
                {
                    return null;
                }
                s_loaded[key] = asset;
            }
            return AsType(asset, type);
        }
    }
}
