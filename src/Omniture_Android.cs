/*
 * Wraps a static Java provider class. It initialises the class when constructed and passes session
 * start and stop on to it; on other platforms each call does nothing.
 */
using UnityEngine;

public class Omniture_Android : OmniturePlatform
{
    AndroidJavaClass    m_provider = null;

	public Omniture_Android()
	{
		// m_provider stays null off Android, which is why every method checks the platform again
		// before using it.
		if (Application.platform == RuntimePlatform.Android)
		{
	        m_provider = new AndroidJavaClass("com.melrilor.OmnitureProvider");
	        // initialise is called once here, before the first startSession.
	        m_provider.CallStatic("initialise");
		}
	}

	public override void ResumeSession()
    {
		if (Application.platform == RuntimePlatform.Android)
		{
	        m_provider.CallStatic("startSession");
		}
    }

    public override void PauseSession()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
	        m_provider.CallStatic("stopSession");
		}
    }
}
