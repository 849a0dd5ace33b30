using System;

namespace MelriLor.Core
{
    /// <summary>
    /// Whether the device has a network connection, with an event on every change.
    /// </summary>
    public static class NetworkState
    {
        /// <summary>
        /// The connection states.
        /// </summary>
        public enum Status
        {
            Offline,
            Online
        }

        private static Status s_currentState = Status.Online;

        /// <summary>
        /// Raised with the new state whenever the state changes.
        /// </summary>
        public static event Action<Status> NetworkStateChanged;

        /// <summary>
        /// The current connection state; a device starts connected.
        /// </summary>
        public static Status CurrentState
        {
            get { return s_currentState; }
        }

        /// <summary>
        /// Called by the platform when the connection comes or goes; raises NetworkStateChanged on a
        /// change.
        /// </summary>
        public static void SetCurrentState(Status state)
        {
            if (state == s_currentState)
            {
                return;
            }

            s_currentState = state;

            if (NetworkStateChanged != null)
            {
                NetworkStateChanged(state);
            }
        }
    }
}
