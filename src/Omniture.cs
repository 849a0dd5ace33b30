/*
 * Analytics provider that creates the Android Omniture platform on the first ResumeSession and
 * passes later resume and pause calls on to it. Send and MonetisationEvent do nothing here.
 */
using MelriLor.Analytics;

public class Omniture : AnalyticsProvider
{
	private OmniturePlatform    m_Platform;

    public string   DebugRSID;
    public string   ProductionRSID;
    public string   TrackingServer;
    public string   CustomerC2;
    public string   PublisherSecret;

    public string   iOSAppKey;
    public string   AndroidAppKey;

    public bool     UseProductionServer;

    public override void ResumeSession()
    {
        // The first resume only initialises, because Initialise starts the session itself; calling
        // both would start it twice.
        if (m_Platform == null)
        {
            Initialise();
        }
        else
        {
            m_Platform.ResumeSession();
        }
    }

    public override void PauseSession()
    {
        // A pause that comes before any resume does nothing.
        if (m_Platform != null)
        {
            m_Platform.PauseSession();
        }
    }

	public override void Send(AnalyticEvent analyticEvent)
	{
	}
	
	public override void MonetisationEvent(string type, float price, string currency_code, string formatted_price, int quantity)
	{
	}

	private void Initialise()
	{
        // The Android back end is created whatever the platform, and it checks the platform itself
        // on each call.
        m_Platform = new Omniture_Android();

        m_Platform.ResumeSession();
	}

}
