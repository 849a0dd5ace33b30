namespace Inbox
{
    /// <summary>
    /// Kind of a message sent through the server, written as an integer in the message data.
    /// PCubedMessageTypeVersion is the message format version written with each message: the
    /// inbox's own version (InboxManager.CurrentMessageVersion), as the inbox drops higher ones.
    /// </summary>
    public enum PCubedMessageType
    {
        PCubedAppAnnouncement = 0,
        PCubedLeaderboardAnnouncement = 1,
        PCubedLeaderboardReward = 2,
        PCubedSaleAnnouncement = 3,
        PCubedCardSaleAnnouncement = 4,
        PCubedCardOfferAnnouncement = 5,
        PCubedEventAnnouncement = 6,
        PCubedEventPreview = 7,
        PCubedCustomerSupport = 8,
        PCubedBattleReport = 9,
        PCubedEnergyReward = 10,
        PCubedForcedCloudSave = 11,
        /// <summary>Message format version, not a kind.</summary>
        PCubedMessageTypeVersion = 3
    }
}
