namespace Inbox
{
    /// <summary>
    /// Kind of a message sent through the server, written as an integer in the message data.
    /// The last value is also the protocol version: messages of a higher version are dropped.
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
        /// <summary>Protocol version (and count of the kinds).</summary>
        PCubedMessageTypeVersion = 12
    }
}
