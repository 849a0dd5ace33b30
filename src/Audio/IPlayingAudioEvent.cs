namespace Audio
{
    /// <summary>
    /// An audio event that has been started and can be stopped or restarted.
    /// </summary>
    public interface IPlayingAudioEvent
    {
        /// <summary>Whether the event is still playing.</summary>
        bool IsPlaying { get; }

        /// <summary>Restarts the event's play mode.</summary>
        void Restart();

        /// <summary>Stops the event, fading out unless immediate.</summary>
        void Stop(bool immediate = false);
    }
}
