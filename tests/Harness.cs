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
    /// The shared test harness: a fresh process state, the boot as the start does it (online, offline, again on the same
    /// device), and the passing of game and server time and the server's messages.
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
            return GameScenes.Boot(Program.MaxFrames);
        }

        /// <summary>Fresh state, then the boot with a server that never answers (the game goes offline after its timeouts); returns whether it is online.</summary>
        public static bool BootOffline()
        {
            Fresh();
            GameScenes.Server.ServerAvailable = false;
            return GameScenes.Boot(Program.MaxFrames);
        }

        /// <summary>The program quits and starts again on the same device (its save folder kept); returns whether the new boot is online.</summary>
        public static bool Restart()
        {
            string folder = Application.persistentDataPath;
            Engine.Quit();
            Fresh();
            Application.SetPersistentDataPath(folder);
            KeyValueStorage.Reload();
            return GameScenes.Boot(Program.MaxFrames);
        }

        /// <summary>Lets game time pass (the frame step stretched for a few frames), e.g. for the 5-minute message poll.</summary>
        public static void PassMinutes(float minutes)
        {
            Engine.RunFrames(10);
            float step = Engine.FrameStep;
            Engine.FrameStep = minutes * 6f;
            Engine.RunFrames(10);
            Engine.FrameStep = step;
            Engine.RunFrames(5);
        }

        /// <summary>Moves the server clock on and lets the client's time service measure it again.</summary>
        public static void ServerClockForward(TimeSpan span)
        {
            LocalServer.ClockOffset += span;
            CoreObjectManager.ServiceManager.GetService<MelriLor.PCubed.Services.TimeService>().Synchronise();
            Engine.RunFrames(3);
        }

        /// <summary>A message's data as the game's senders write it (type, format version, then key/value pairs).</summary>
        public static System.Collections.Generic.Dictionary<string, object> Message(Inbox.PCubedMessageType type, params object[] pairs)
        {
            System.Collections.Generic.Dictionary<string, object> data = new System.Collections.Generic.Dictionary<string, object>
            {
                { "MessageType", (long)type },
                { "Version", (long)Inbox.PCubedMessageType.PCubedMessageTypeVersion },
            };
            for (int i = 0; i < pairs.Length; i += 2)
            {
                data[(string)pairs[i]] = pairs[i + 1];
            }
            return data;
        }

        private static void ClearStatic(Type type, string field)
        {
            type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
    }
}
