/*
 * Base for platform bindings that turns a generic analytics event into a flat custom event. Send
 * splits the slash-separated name into up to three category levels, pulls the "l" and "v"
 * attributes out as integer level and value, and serialises the remaining attributes as JSON for
 * the subclass's CustomEvent.
 */
using System;
using System.Collections.Generic;
using MelriLor.Core;

public abstract class KontagentPlatform
{
    public abstract void ResumeSession();
    public abstract void PauseSession();
    public abstract void MonetisationEvent(string currency_code, int cents);

    protected abstract void CustomEvent(
        string st1,
        string st2,
        string st3,
        string name,
        int value,
        int level,
        string data);
    
    public void Send(MelriLor.Analytics.AnalyticEvent analyticEvent)
    {
        // Attributes are copied, so removing "l" and "v" below leaves the event's own attributes
        // untouched.
        Dictionary<string, System.IConvertible> data = new Dictionary<string, System.IConvertible>(analyticEvent.Attributes);
        string st1, st2, st3;
        string name = analyticEvent.Name;
        SetCategory(ref name, out st1, out st2, out st3);

        int value = 0;
        int level = 0;
        if( data.ContainsKey( "l" ) )
        {
            level = (int)data["l"];
            data.Remove("l");
        }

        if( data.ContainsKey( "v" ) )
        {
            value = (int)data["v"];
            data.Remove("v");
        }
        string dataStr = JSON.Serialise(data);
        CustomEvent(st1, st2, st3, name, value, level, dataStr);
    }
    
    void SetCategory( ref string eventName, out string st1, out string st2, out string st3 )
    {
        // The last segment becomes the name and earlier ones fill st1 to st3 in order: "A/B/C/D"
        // gives A, B, C and name D, while "Shop" alone leaves all three empty.
        string[] parts = eventName.Split('/');
        eventName = parts[parts.Length - 1];
        st1 = parts.Length > 1 ? parts[0] : string.Empty;
        st2 = parts.Length > 2 ? parts[1] : string.Empty;
        st3 = parts.Length > 3 ? parts[2] : string.Empty;
    }
}
