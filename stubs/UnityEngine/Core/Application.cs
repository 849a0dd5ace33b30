// Stand-in for UnityEngine.Application (engine not present): Android platform, folders, OpenURL, Quit, and levels built in code by registered builders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>The running application: platform, folders, level loading, quit.</summary>
    public static class Application
    {
        private sealed class PendingLoad
        {
            public string Name;
            public bool Additive;
            public AsyncOperation Operation;
            public int Frame;
        }

        private static readonly Dictionary<string, Action> s_levels = new Dictionary<string, Action>();
        private static readonly List<PendingLoad> s_asyncLoads = new List<PendingLoad>();
        private static PendingLoad s_pendingLoad;
        private static string s_persistentDataPath;
        private static string s_loadedLevelName = string.Empty;

        /// <summary>Always Android: the game's platform branches were resolved for it.</summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        /// <summary>True: the game is running.</summary>
        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>English.</summary>
        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        /// <summary>The frame rate asked for (kept, not acted on; frames run when Engine.RunFrame is called).</summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The folder for saved data: SetPersistentDataPath's, else "persistent" under $GAME_DATA_DIR, else under the temp folder's mct-game. Created on use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = s_persistentDataPath;
                if (path == null)
                {
                    string root = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    path = Path.Combine(string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "mct-game") : root, "persistent");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>A cache folder beside persistentDataPath. Created on use.</summary>
        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(Path.GetDirectoryName(persistentDataPath.TrimEnd(Path.DirectorySeparatorChar)), "cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>StreamingAssets beside the program.</summary>
        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        /// <summary>The last level loaded (not additively).</summary>
        public static string loadedLevelName
        {
            get { return s_loadedLevelName; }
        }

        /// <summary>Stand-in only: sets persistentDataPath (null: back to the default).</summary>
        public static void SetPersistentDataPath(string path)
        {
            s_persistentDataPath = path;
        }

        /// <summary>Stand-in only: the builder that makes the named level's objects in code.</summary>
        public static void RegisterLevel(string name, Action builder)
        {
            s_levels[name] = builder;
        }

        /// <summary>Records the address in Engine.LastOpenedUrl.</summary>
        public static void OpenURL(string url)
        {
            Engine.LastOpenedUrl = url;
        }

        /// <summary>Records the request (Engine.QuitRequested) and sends OnApplicationQuit.</summary>
        public static void Quit()
        {
            Engine.Quit();
        }

        /// <summary>Loads the level: the scene objects not kept by DontDestroyOnLoad are destroyed, then the level's builder runs. During a frame this happens at the frame's end.</summary>
        public static void LoadLevel(string name)
        {
            Load(name, false);
        }

        /// <summary>Loads the level at the start of the next frame; the operation is then done.</summary>
        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return LoadAsync(levelName, false);
        }

        /// <summary>Loads the level additively at the start of the next frame; the operation is then done.</summary>
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            return LoadAsync(levelName, true);
        }

        private static void Load(string name, bool additive)
        {
            PendingLoad load = new PendingLoad { Name = name, Additive = additive };
            if (Engine.InFrame)
            {
                s_pendingLoad = load;
            }
            else
            {
                Perform(load);
            }
        }

        private static AsyncOperation LoadAsync(string name, bool additive)
        {
            PendingLoad load = new PendingLoad { Name = name, Additive = additive, Operation = new AsyncOperation(), Frame = Engine.FrameCount };
            s_asyncLoads.Add(load);
            return load.Operation;
        }

        internal static void RunPendingAsyncLoads()
        {
            foreach (PendingLoad load in s_asyncLoads.ToArray())
            {
                if (load.Frame < Engine.FrameCount)
                {
                    s_asyncLoads.Remove(load);
                    Perform(load);
                    load.Operation.m_isDone = true;
                }
            }
        }

        internal static void RunPendingLoad()
        {
            PendingLoad load = s_pendingLoad;
            s_pendingLoad = null;
            if (load != null)
            {
                Perform(load);
            }
        }

        private static void Perform(PendingLoad load)
        {
            if (!load.Additive)
            {
                foreach (GameObject go in Engine.Objects.ToArray())
                {
                    if (go != null && go.transform.parent == null && !go.m_keepOnLoad && !go.m_prefab)
                    {
                        Engine.DestroyNow(go);
                    }
                }
                s_loadedLevelName = load.Name;
            }
            Action builder;
            if (s_levels.TryGetValue(load.Name, out builder))
            {
                try
                {
                    builder();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Reset()
        {
            s_levels.Clear();
            s_asyncLoads.Clear();
            s_pendingLoad = null;
            s_loadedLevelName = string.Empty;
            targetFrameRate = -1;
        }
    }
}
