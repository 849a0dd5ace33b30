// Stand-in for MelriLor.Advertising.Advertising and AdvertisingProvider (the maker's advertising library, not present): the singleton that hands on to the game's providers (Upsight, Fyber).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.Advertising
{
    /// <summary>
    /// Base of an ad network component; it registers with Advertising on Awake.
    /// </summary>
    public abstract class AdvertisingProvider : MonoBehaviour
    {
        /// <summary>Starts the network's session.</summary>
        public abstract void StartSession();
        /// <summary>Ends the network's session.</summary>
        public abstract void EndSession();
        /// <summary>The network SDK's version.</summary>
        public abstract string GetVersion();
        /// <summary>A banner at the given position, or null.</summary>
        public abstract Banner GetBanner(Banner.AdPosition position);
        /// <summary>Preloads interstitials.</summary>
        public abstract void CacheInterstitial();
        /// <summary>A Ready interstitial, or null.</summary>
        public abstract Interstitial GetInterstitial();
        /// <summary>Preloads a video for a placement (null: the default one).</summary>
        public abstract void CacheVideo(string placement);
        /// <summary>A Ready video, or null.</summary>
        public abstract Video GetVideo();

        /// <summary>Registers with Advertising.</summary>
        protected virtual void Awake()
        {
            if (!Advertising.Instance.Providers.Contains(this))
            {
                Advertising.Instance.Providers.Add(this);
            }
        }

        /// <summary>Unregisters from Advertising.</summary>
        protected virtual void OnDestroy()
        {
            if (Advertising.HasInstance)
            {
                Advertising.Instance.Providers.Remove(this);
            }
        }
    }

    /// <summary>
    /// Singleton component holding the providers; its statics ask each provider in turn.
    /// </summary>
    public class Advertising : MonoBehaviour
    {
        private static Advertising s_instance;

        private readonly List<AdvertisingProvider> m_providers = new List<AdvertisingProvider>();

        /// <summary>The instance, created on first use on a kept GameObject.</summary>
        public static Advertising Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<Advertising>();
                    if (s_instance == null)
                    {
                        GameObject go = new GameObject("Advertising");
                        s_instance = go.AddComponent<Advertising>();
                    }
                    DontDestroyOnLoad(s_instance.gameObject);
                }
                return s_instance;
            }
        }

        /// <summary>Whether the instance exists.</summary>
        internal static bool HasInstance
        {
            get { return s_instance != null; }
        }

        /// <summary>The registered providers, in registration order.</summary>
        public List<AdvertisingProvider> Providers
        {
            get { return m_providers; }
        }

        /// <summary>Starts every provider's session.</summary>
        public static void StartSession()
        {
            ForEachProvider(provider => provider.StartSession());
        }

        /// <summary>Asks every provider to preload interstitials.</summary>
        public static void CacheInterstitial()
        {
            ForEachProvider(provider => provider.CacheInterstitial());
        }

        /// <summary>Asks every provider to preload a video for its default placement.</summary>
        public static void CacheVideo()
        {
            ForEachProvider(provider => provider.CacheVideo(null));
        }

        /// <summary>The first Ready interstitial of the providers, else the first one offered, else null.</summary>
        public static Interstitial GetInterstitial()
        {
            return FirstReady(provider => provider.GetInterstitial());
        }

        /// <summary>The first Ready video of the providers, else the first one offered, else null.</summary>
        public static Video GetVideo()
        {
            return FirstReady(provider => provider.GetVideo());
        }

        private static void ForEachProvider(Action<AdvertisingProvider> action)
        {
            foreach (AdvertisingProvider provider in Instance.m_providers.ToArray())
            {
                action(provider);
            }
        }

        private static T FirstReady<T>(Func<AdvertisingProvider, T> get) where T : Ad
        {
            T first = null;
            foreach (AdvertisingProvider provider in Instance.m_providers)
            {
                T ad = get(provider);
                if (ad != null && ad.State == Ad.AdState.Ready)
                {
                    return ad;
                }
                if (first == null)
                {
                    first = ad;
                }
            }
            return first;
        }

        private void Awake()
        {
            if (s_instance == null)
            {
                s_instance = this;
            }
        }

        /// <summary>Starts the registered providers' sessions, as the library does once it is running.</summary>
        private void Start()
        {
            StartSession();
        }
    }
}
