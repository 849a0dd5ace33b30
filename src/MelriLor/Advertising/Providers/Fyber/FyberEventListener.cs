/*
 * Turns string messages into static C# events: a "true"/"false" availability string becomes a bool
 * event, and a status string is passed on unchanged. Because the events are static, subscribers
 * need no reference to the component instance.
 */
using System;
using UnityEngine;

namespace MelriLor.Advertising.Providers.Fyber
{
    public class FyberEventListener : MonoBehaviour
    {
        public static event Action<bool> VideoRequestFinishedEvent;
        public static event Action<string> VideoStatusChangedEvent;

        public void VideoRequestFinished(string available)
        {
            if (VideoRequestFinishedEvent != null)
            {
                // Boolean.Parse ignores case and surrounding whitespace, but throws
                // FormatException on any other text, so such a string is not delivered to
                // subscribers.
                VideoRequestFinishedEvent(Boolean.Parse(available));
            }
        }

        public void VideoStatusChanged(string status)
        {
            if (VideoStatusChangedEvent != null)
            {
                VideoStatusChangedEvent(status);
            }
        }

        public void ErrorFromSDK(string error)
        {
        }
    }
}
