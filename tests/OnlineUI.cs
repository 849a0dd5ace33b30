using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>
    /// Builds in code the scene objects the online jobs' screens hold (as a scene or prefab would), for jobs 6, 8, 18 and 24 to 26.
    /// </summary>
    internal static class OnlineUI
    {
        /// <summary>A child object of parent (or a root object when parent is null).</summary>
        public static GameObject Child(GameObject parent, string name, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            go.SetActive(active);
            return go;
        }

        /// <summary>A child holding a component of type T.</summary>
        public static T Add<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        /// <summary>Sets a serialized field, private ones included, as the inspector would.</summary>
        public static void Set(object target, string field, object value)
        {
            System.Type type = target.GetType();
            FieldInfo info = null;
            while (info == null && type != null)
            {
                info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                type = type.BaseType;
            }
            info.SetValue(target, value);
        }

        /// <summary>The UIRoot animator (the UI flow) of the loaded MainMenu level.</summary>
        public static Animator Flow
        {
            get { return GameObject.FindGameObjectWithTag("UIRoot").GetComponent<Animator>(); }
        }

        /// <summary>The MainMenu UIRoot's Popups object.</summary>
        public static GameObject Popups
        {
            get { return GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRoot>().Popups.gameObject; }
        }

        /// <summary>Runs frames until the condition holds (at most 600); returns it.</summary>
        public static bool RunUntil(System.Func<bool> condition)
        {
            return Engine.RunUntil(condition, 600);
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
        public static void ServerClockForward(System.TimeSpan span)
        {
            MelriLor.PCubed.LocalServer.ClockOffset += span;
            MelriLor.PCubed.CoreObjectManager.ServiceManager.GetService<MelriLor.PCubed.Services.TimeService>().Synchronise();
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

        /// <summary>A Text child.</summary>
        public static Text Text(GameObject parent, string name)
        {
            return Add<Text>(parent, name);
        }
    }
}
