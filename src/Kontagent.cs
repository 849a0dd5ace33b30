/*
 * Adapts the analytics provider interface to a KontagentPlatform instance that is created lazily
 * on the first ResumeSession call. Until that instance exists, pause, send and monetisation calls
 * are silently dropped, so ResumeSession must run first for any event to reach the platform.
 */
using UnityEngine;
using MelriLor.Analytics;
using System;

public class Kontagent : AnalyticsProvider
{
    KontagentPlatform m_Platform;

    [System.Serializable]
    public class KontagentSettings
    {
        public string DebugKey;
        public string ProductionKey;
    }

    public KontagentSettings iOSSettings;
    public KontagentSettings AndroidSettings;
    public bool UseProductionServer;
    public bool EnableTestMode = false;
    public bool SendMonetisationEvents = false;

    public override void ResumeSession()
    {
        // If initialisation found no key, the platform stays null and each later resume retries
        // initialisation.
        if( m_Platform == null )
            Initialise();
        else
            m_Platform.ResumeSession();
    }
    
    public override void PauseSession()
    {
        if( m_Platform != null )
            m_Platform.PauseSession();
    }

    public override void Send(AnalyticEvent analyticEvent)
    {
        if (m_Platform != null)
            m_Platform.Send( analyticEvent );
    }

    public override void MonetisationEvent(string type, float price, string currency_code, string formatted_price, int quantity)
    {
        if (m_Platform != null)
        {
            // Price is converted to whole cents by truncating toward zero, so 1.5 becomes 150;
            // only the currency code and the cents reach the platform.
            m_Platform.MonetisationEvent(currency_code, (int)(price * 100f));
        }
    }

    void Initialise()
    {
        UseProductionServer = true;
        EnableTestMode = false;
        KontagentSettings settings = (Application.platform == RuntimePlatform.IPhonePlayer) ? iOSSettings : AndroidSettings;
        string key = UseProductionServer ? settings.ProductionKey : settings.DebugKey;
        if (string.IsNullOrEmpty(key))
            return;
        
        m_Platform = new Kontagent_Android(key, EnableTestMode, SendMonetisationEvents);
        
        m_Platform.ResumeSession();
		
	}
}
