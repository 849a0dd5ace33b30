using System;
using System.IO;
using MelriLor.Core.Storage;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// Plays the engine's part for a test: a fresh engine and save folder, and the persistent objects the profile uses.
    /// </summary>
    internal static class GameWorld
    {
        /// <summary>Resets the engine stand-in and points the save folder at a new empty one.</summary>
        public static void Start()
        {
            Engine.Reset();
            Engine.Quiet = true;
            Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
            KeyValueStorage.Reload();
        }

        /// <summary>The Application/PersistentObjects prefab's components the profile reaches, built in code and live.</summary>
        public static GameObject PersistentObjects()
        {
            GameObject go = new GameObject("PersistentObjects");
            go.SetActive(false);
            go.AddComponent<PersistentObjects>();
            RemoteConfigManager config = go.AddComponent<RemoteConfigManager>();
            config.ConfigGame = ScriptableObject.CreateInstance<RemoteConfigGame>();
            config.ConfigAS = ScriptableObject.CreateInstance<RemoteConfigAS>();
            go.AddComponent<SecurityScore>();
            go.AddComponent<TemporaryRewards>();
            go.AddComponent<ProfileAutosave>();
            go.AddComponent<DeviceQualityManager>();
            go.AddComponent<AdvertisingManager>();
            go.SetActive(true);
            Engine.RunFrames(1);
            return go;
        }
    }
}
