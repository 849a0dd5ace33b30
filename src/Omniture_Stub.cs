/*
 * Writes Omniture session resume and pause to the console in place of calling native code.
 */
using UnityEngine;

public class Omniture_Stub : OmniturePlatform
{
	public Omniture_Stub()
	{
	}

    public override void ResumeSession()
    {
        Debug.Log("Omniture ResumeSession");
    }

    public override void PauseSession()
    {
        Debug.Log("Omniture PauseSession");
    }
}
