namespace Inbox
{
    /// <summary>
    /// Kind of inbox message. The names are saved in the profile and parsed back, so keep them;
    /// NumMessageTypes stays last and means "no kind".
    /// </summary>
    public enum GameMessageType
    {
        AppAnnouncement,
        LeaderboardAnnouncement,
        LeaderboardReward,
        CardSale,
        IAPSale,
        LTCardOffer,
        EventAnnouncement,
        EventPreview,
        CustomerSupport,
        BattleReport,
        EnergyReward,
        EnergyRequest,
        EnergyGift,
        ForcedCloudSave,
        FacebookLogin,
        FacebookReward,
        TopTierBragging,
        /// <summary>Count of the kinds, and the "no kind" value.</summary>
        NumMessageTypes
    }
}
