// Stand-in for MelriLor.PCubed.AppIntegration (SDK not present): the forced-upgrade notice and the language header mapping.
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.PCubed.AppIntegration
{
    /// <summary>
    /// The notice shown when the server answers OldAppVersion; a game overrides the texts and store link.
    /// </summary>
    public class ForceUpgradeHandler : MonoBehaviour
    {
        [SerializeField]
        private string m_title = "ID_FORCE_UPGRADE_TITLE";
        [SerializeField]
        private string m_body = "ID_FORCE_UPGRADE_BODY";
        [SerializeField]
        private string m_button = "ID_FORCE_UPGRADE_BUTTON";
        [SerializeField]
        private string m_url = string.Empty;

        /// <summary>Title (a string-table key here).</summary>
        public virtual string Title
        {
            get { return m_title; }
        }

        /// <summary>Body (a string-table key here).</summary>
        public virtual string Body
        {
            get { return m_body; }
        }

        /// <summary>Button text (a string-table key here).</summary>
        public virtual string Button
        {
            get { return m_button; }
        }

        /// <summary>Store link opened by the button.</summary>
        public virtual string URL
        {
            get { return m_url; }
        }

        /// <summary>Shows the notice (logged; there is no UI).</summary>
        public virtual void Show()
        {
            Debug.Log(string.Format("[PCubed] Upgrade required: {0} - {1} [{2}] {3}", Title, Body, Button, URL));
        }

        /// <summary>The button: opens the store link.</summary>
        public virtual void OnButtonPressed()
        {
            Application.OpenURL(URL);
        }
    }

    /// <summary>
    /// Accept-Language values for system languages.
    /// </summary>
    public static class SystemLanguageHeaderMappings
    {
        private static readonly Dictionary<string, string> s_headers = new Dictionary<string, string>
        {
            { "English", "en" }, { "French", "fr" }, { "German", "de" }, { "Spanish", "es" }, { "Italian", "it" },
            { "Japanese", "ja" }, { "Korean", "ko" }, { "Portuguese", "pt" }, { "Russian", "ru" }, { "Chinese", "zh" },
        };

        /// <summary>The header for the language ("en" for those not listed).</summary>
        public static string GetHeaderStringFromSystemLanguage(SystemLanguage language)
        {
            string header;
            return s_headers.TryGetValue(language.ToString(), out header) ? header : "en";
        }
    }
}
