/*
 * Writes each analytics call to the Unity console in place of sending it, with the same overrides
 * as the Android version.
 */
using UnityEngine;

public class Kontagent_Stub : KontagentPlatform
{
    public Kontagent_Stub()
    {
    }

    public override void ResumeSession()
    {
        Debug.Log("Kontagent ResumeSession");
    }
    public override void PauseSession()
    {
        Debug.Log("Kontagent PauseSession");
    }

    public override void MonetisationEvent(string currency_code, int cents)
    {
        Debug.Log("Kontagent MonetisationEvent");
        // Only the amount is logged; the currency code is not.
        Debug.Log("value: " + cents);
    }

    protected override void CustomEvent(string st1, string st2, string st3, string name, int value, int level, string data)
    {
        // The fields are joined with slashes, so an empty field shows as two slashes next to each
        // other.
        Debug.Log("Kontagent CustomEvent " + st1 + "/" + st2 + "/" + st3 + "/" + name);
        Debug.Log("value: " + value);
        Debug.Log("level: " + level);
        Debug.Log("data: " + data);
    }
}
