using System.Reflection;
using Start;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>
    /// The scene objects the tests find (those the start built) or add as a scene or prefab would hold them.
    /// </summary>
    internal static class SceneParts
    {
        /// <summary>The MainMenu level's object tagged UIRoot.</summary>
        public static UIRoot UI
        {
            get { return GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRoot>(); }
        }

        /// <summary>The UIRoot animator (the UI flow) of the loaded MainMenu level.</summary>
        public static Animator Flow
        {
            get { return UI.GetComponent<Animator>(); }
        }

        /// <summary>The object tagged ErrorPopup.</summary>
        public static ErrorMessage ErrorPopup()
        {
            return GameObject.FindGameObjectWithTag("ErrorPopup").GetComponent<ErrorMessage>();
        }

        /// <summary>The error text shown.</summary>
        public static string ErrorText(ErrorMessage popup)
        {
            return popup.ErrorText.GetComponent<Text>().text;
        }

        /// <summary>The object tagged InputShield's Image.</summary>
        public static Image InputShield()
        {
            return GameObject.FindGameObjectWithTag("InputShield").GetComponent<Image>();
        }

        /// <summary>Gives each empty public GameObject, Text and Image field of the component a child of its own, named after the field.</summary>
        public static void Wire(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                bool wanted = f.FieldType == typeof(GameObject) || f.FieldType == typeof(Text) || f.FieldType == typeof(Image);
                if (!wanted || (Object)f.GetValue(c) != null)
                {
                    continue;
                }
                GameObject child = GameScenes.Child(c.gameObject, f.Name);
                f.SetValue(c, f.FieldType == typeof(GameObject) ? (object)child : child.AddComponent(f.FieldType));
            }
        }
    }
}
