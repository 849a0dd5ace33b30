namespace Audio
{
    /// <summary>
    /// What a clip does when every channel is busy.
    /// </summary>
    public enum ChannelSelection
    {
        /// <summary>Plays only on a free channel and never steals.</summary>
        FreeOnly,
        /// <summary>Steals the channel that has played longest.</summary>
        StealOldest,
        /// <summary>Steals the channel that is quietest now.</summary>
        StealQuietest
    }
}
