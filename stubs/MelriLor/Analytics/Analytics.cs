// Stand-in for MelriLor.Analytics (the maker's analytics library, not present): AnalyticEvent, AnalyticsProvider and the Analytics dispatcher that hands events to the registered providers.
using System;
using System.Collections.Generic;

namespace MelriLor.Analytics
{
    /// <summary>
    /// A named analytics event with typed attributes; Send hands it to every registered provider.
    /// </summary>
    public class AnalyticEvent
    {
        private readonly Dictionary<string, IConvertible> m_attributes = new Dictionary<string, IConvertible>();

        /// <summary>Creates an event, e.g. "UI/IAPStore/Entered/HUDButtonTap".</summary>
        public AnalyticEvent(string name)
        {
            Name = name;
        }

        /// <summary>The event's name.</summary>
        public string Name { get; private set; }

        /// <summary>The attributes added so far (ints boxed as int, floats as float, strings).</summary>
        public IDictionary<string, IConvertible> Attributes
        {
            get { return m_attributes; }
        }

        /// <summary>Sets an integer attribute.</summary>
        public void AddInt(string key, int value)
        {
            m_attributes[key] = value;
        }

        /// <summary>Sets a float attribute.</summary>
        public void AddFloat(string key, float value)
        {
            m_attributes[key] = value;
        }

        /// <summary>Sets a string attribute.</summary>
        public void AddString(string key, string value)
        {
            m_attributes[key] = value;
        }

        /// <summary>Hands the event to the registered providers.</summary>
        public void Send()
        {
            Analytics.Send(this);
        }
    }

    /// <summary>
    /// Base of an analytics back-end component; it registers with Analytics while enabled.
    /// </summary>
    public abstract class AnalyticsProvider : UnityEngine.MonoBehaviour
    {
        /// <summary>Starts or resumes the back-end's session.</summary>
        public abstract void ResumeSession();

        /// <summary>Pauses the back-end's session.</summary>
        public abstract void PauseSession();

        /// <summary>Records one event.</summary>
        public abstract void Send(AnalyticEvent analyticEvent);

        /// <summary>Records a purchase.</summary>
        public abstract void MonetisationEvent(string type, float price, string currency_code, string formatted_price, int quantity);

        /// <summary>Registers with Analytics.</summary>
        protected virtual void OnEnable()
        {
            Analytics.Register(this);
        }

        /// <summary>Unregisters from Analytics.</summary>
        protected virtual void OnDisable()
        {
            Analytics.Unregister(this);
        }
    }

    /// <summary>
    /// Dispatcher: forwards sessions and events to every registered provider.
    /// </summary>
    public static class Analytics
    {
        private static readonly List<AnalyticsProvider> s_providers = new List<AnalyticsProvider>();
        private static readonly List<AnalyticEvent> s_sentEvents = new List<AnalyticEvent>();

        /// <summary>The registered providers (stand-in only).</summary>
        public static IList<AnalyticsProvider> Providers
        {
            get { return s_providers.AsReadOnly(); }
        }

        /// <summary>Every event sent so far, in order (stand-in only; a test may Clear it).</summary>
        public static List<AnalyticEvent> SentEvents
        {
            get { return s_sentEvents; }
        }

        /// <summary>Adds a provider (done by the provider when enabled).</summary>
        public static void Register(AnalyticsProvider provider)
        {
            if (!s_providers.Contains(provider))
            {
                s_providers.Add(provider);
            }
        }

        /// <summary>Removes a provider.</summary>
        public static void Unregister(AnalyticsProvider provider)
        {
            s_providers.Remove(provider);
        }

        /// <summary>Resumes the session of every provider.</summary>
        public static void ResumeSession()
        {
            foreach (AnalyticsProvider provider in s_providers.ToArray())
            {
                provider.ResumeSession();
            }
        }

        /// <summary>Hands an event to every provider.</summary>
        public static void Send(AnalyticEvent analyticEvent)
        {
            s_sentEvents.Add(analyticEvent);
            foreach (AnalyticsProvider provider in s_providers.ToArray())
            {
                provider.Send(analyticEvent);
            }
        }
    }
}
