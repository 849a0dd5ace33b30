using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MelriLor.Analytics;
using MelriLor.Core;
using MelriLor.Core.Storage;
using MelriLor.PCubed;
using Start;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// The shared test harness: a fresh process state, and the boot as the start does it.
    /// </summary>
    public static class Harness
    {
        /// <summary>
        /// Resets the process-wide state as a new install would have it: the engine (objects, time, levels), a new empty
        /// save folder, the PCubed client and server clock, billing, analytics, the Java call log, Facebook, the game's static
        /// events, lazy singletons and session statics; then registers the scenes and the persistent objects prefab (nothing is loaded yet).
        /// </summary>
        public static void Fresh()
        {
            Engine.Reset();
            Engine.FrameStep = 1f / 30f;
            Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
            KeyValueStorage.Reload();
            CoreObjectManager.Reset();
            LocalServer.ClockOffset = TimeSpan.Zero;
            PlatformBilling.Reset();
            GooglePlayDownloader.DeliveredWithApp = true;
            foreach (AnalyticsProvider provider in Analytics.Providers.ToList())
            {
                Analytics.Unregister(provider);
            }
            Analytics.SentEvents.Clear();
            AndroidJavaObject.Calls.Clear();
            AndroidJavaObject.Answers.Clear();
            FB.Reset();
            typeof(Engine).GetField("LogMessage", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            Assembly game = typeof(PersistentObjects).Assembly;
            foreach (Type type in game.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                // Static events keep handlers of objects that are gone; the game never removes most of them.
                foreach (EventInfo e in type.GetEvents(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    FieldInfo backing = type.GetField(e.Name, BindingFlags.Static | BindingFlags.NonPublic);
                    if (backing != null)
                    {
                        backing.SetValue(null, null);
                    }
                }
            }
            // The game's lazy singletons that are not engine objects: made again from the fresh folder on first use.
            ClearStatic(typeof(Profile.PlayerProfile), "m_instance");
            ClearStatic(typeof(Profile.PlayerSettings), "m_instance");
            ClearStatic(typeof(Data.Database), "m_instance");
            ClearStatic(typeof(UserAlias), "s_instance");
            // A tutorial battle's settings, loaded by the NUF steps, would tune every later battle.
            NUFBattleSettingsManager.Instance.ExitBattle();
            SceneLoaderMemory.LastScene = null;
            SceneLoaderMemory.NextScene = null;
            // Session values of the game's own statics: no security flags yet, the device connected.
            Parameters.SecurityScore = 0;
            NetworkState.SetCurrentState(NetworkState.Status.Online);
            GameScenes.Server = new ConnectionConfig();
            GameScenes.RegisterAll();
        }

        /// <summary>Fresh state, then the boot as the start runs it (Launch level, frames until online or offline); returns whether the game is online.</summary>
        public static bool Boot()
        {
            Fresh();
            return GameScenes.Boot(3000);
        }

        private static void ClearStatic(Type type, string field)
        {
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
    }
}
