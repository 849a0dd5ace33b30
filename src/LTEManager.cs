using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Data;
using Inbox;
using MelriLor.Core;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using MelriLor.Store;

/// <summary>
/// Singleton that turns inbox messages into a live IAP sale, card sale, card pack offer and event.
/// It applies each message's config overrides to the shared RemoteConfigGame and reverts them when
/// the message expires or the whole set is replaced.
/// </summary>
public class LTEManager : PersistentObjectComponent<LTEManager>
{
    //Constants -------------------------------------------
    private const string 		ConfigDataKey				= "config";
    private const string 		SaleDataKey				    = "sale";
    private const string 		MessageNameKey				= "name";
    private const string 		PriorityKey				    = "priority";
    private const string 		ProductIdentifiersKey		= "productIdentifiers";
    private const string 		PayloadKey                  = "payload";
    private const string        CardPackKey                 = "cardPack";
    private const string        EventKey                    = "event";

    // Events ---------------------------------------------
    public static Action OnLTEMessagesChanged           = null;

    // Properties ------------------------------------------
    public SaleInformation  ActiveIAPSale               { get; private set; }
    public CardPackType     LTCardPackOffer             { get; private set; }
    public string           LTEventName                 { get; private set; }
    public GameMessage      InboxBannerMessage          { get; private set; }
    /// <summary>
    /// Each slot holds at most one message per type. When several valid messages of a type arrive,
    /// the one with the latest ExpiryTime wins.
    /// </summary>
    public GameMessage      IAPSaleMessage              { get; private set; }
    public GameMessage      CardSaleMessage             { get; private set; }
    public GameMessage      LTCardPackOfferMessage      { get; private set; }
    public GameMessage      LTEventMessage              { get; private set; }

    //--------------------------------------------
    public List<GameMessage> ActiveLTMessages           { get; private set; }


    //--------------------------------------------
    public bool IsIAPSaleActive                         { get { return IAPSaleMessage != null; } }
    public bool IsCardSaleActive                        { get { return CardSaleMessage != null; } }
    public bool IsLTCardOfferActive                     { get { return LTCardPackOfferMessage != null; } }
    public bool IsLTEventActive                         { get { return LTEventMessage != null; } }
    /// <summary>
    /// Every override applied and not yet reverted, in the order applied. Each entry keeps the
    /// config field, the value it set and the value it replaced.
    /// </summary>
    public List<ConfigOverride> ConfigOverrides         = new List<ConfigOverride>();

    /// <summary>
    /// When nothing is active the formatter gets 0, so a null message is never dereferenced.
    /// </summary>
    public string IAPSaleTimeRemaining                  { get { return Utilities.FormatExpiryTime(IsIAPSaleActive ? IAPSaleMessage.GetTimeRemaining() : 0, false); } }
    public string CardSaleTimeRemaining                 { get { return Utilities.FormatExpiryTime(IsCardSaleActive ? CardSaleMessage.GetTimeRemaining() : 0, false); } }
    public string LTCardOfferTimeRemaining              { get { return Utilities.FormatExpiryTime(IsLTCardOfferActive ? LTCardPackOfferMessage.GetTimeRemaining() : 0, false); } }
    public string LTEventTimeRemaining                  { get { return Utilities.FormatExpiryTime(IsLTEventActive ? LTEventMessage.GetTimeRemaining() : 0, false); } }

    // Methods --------------------------------------------
    private void InvokeMessagesChanged()
    {
        if(OnLTEMessagesChanged != null)
        {
            OnLTEMessagesChanged();
        }
    }
    private void Awake()
    {
        // RefreshOverrides runs on every remote config load, so overrides are written back over
        // freshly loaded values.
        PersistentObjectComponent<RemoteConfigManager>.Instance.OnRemoteConfigLoaded += RefreshOverrides;
        // Update and ReplaceGameMessages both assume this list exists from Awake onward.
        ActiveLTMessages = new List<GameMessage>();
    }
    private void Update()
    {
        // Iterates backwards so RemoveAt(i) does not shift the indices still to be visited.
        // Listeners are notified once per frame, however many messages expired.
        bool hasExpired = false;
        // Loop through all the LT messages and see if they have expired
        for( int i = ActiveLTMessages.Count - 1; i >= 0; i-- )
        {
            if(ActiveLTMessages[i].HasExpired())
            {
                hasExpired = true;
                // Runs before removal; it reverts this message's overrides and clears every slot
                // and the banner if they point to it.
                MessageExpired(ActiveLTMessages[i]);
                ActiveLTMessages.RemoveAt(i);
            }
        }

        if(hasExpired)
        {
            InvokeMessagesChanged();
        }
    }
    /// <summary>
    /// Rebuilds all state from scratch: earlier overrides are reverted and the active sale disabled
    /// before any new message is looked at. Messages that fail Validate are dropped. Sales and the
    /// card pack offer are also dropped until NUF is completed, but event announcements are not
    /// gated.
    /// </summary>
    public void ReplaceGameMessages( List<GameMessage> newGameMessages )
    {
        ClearMessages();

        foreach ( GameMessage message  in newGameMessages )
        {
            if(!message.Validate())
            {
                continue;
            }
            // Added before the type check so the expiry scan in Update covers every valid message;
            // the NUF branches below take it back out.
            ActiveLTMessages.Add( message );

            switch( message.Type )
            {
                case GameMessageType.IAPSale:
                {
                    if(!Profile.PlayerProfile.NUF.NUFCompleted)
                    {
                       // NUF not completed yet, we force dismiss the IAP Sale
                       ActiveLTMessages.Remove(message);
                    }
                    else
                    {
                        // Only a strictly later ExpiryTime replaces the holder; on a tie the
                        // earlier message in the list keeps the slot.
                        if ( IAPSaleMessage == null )
                        {
                            IAPSaleMessage = message;                        // IAP Sale is not up, so we show it
                            // This may set IAPSaleMessage back to null if the sale data is
                            // incomplete, leaving the slot open for a later IAPSale message in the
                            // same list.
                            ProcessIAPSaleMessage();
                        }
                        else if ( IAPSaleMessage.ExpiryTime < message.ExpiryTime )
                        {
                            GameMessage previousSaleMessage = IAPSaleMessage;
                            IAPSaleMessage = message;                        // New IAP candidate, has a better expiry
                            ProcessIAPSaleMessage();
                            if ( IAPSaleMessage == null )
                            {
                                IAPSaleMessage = previousSaleMessage;        // Candidate was incomplete, keep the running sale
                            }
                        }
                    }
                }
                break;

                case GameMessageType.CardSale:
                {
                    if(!Profile.PlayerProfile.NUF.NUFCompleted)
                    {
                       // NUF not completed yet, we force dismiss the Card Sale
                       ActiveLTMessages.Remove(message);
                    }
                    else
                    {
                        if ( CardSaleMessage == null )
                        {
                            CardSaleMessage = message;                       // Card Sale is not up, so we show it
                        }
                        else if ( CardSaleMessage.ExpiryTime < message.ExpiryTime )
                        {
                            CardSaleMessage = message;                       // New Card Sale candidate, has a better expiry
                        }
                    }
                }
                break;

                case GameMessageType.LTCardOffer:
                {
                    if(!Profile.PlayerProfile.NUF.NUFCompleted)
                    {
                       // NUF not completed yet, we force dismiss the LT Card Offer
                       ActiveLTMessages.Remove(message);
                    }
                    else
                    {
                        if ( LTCardPackOfferMessage == null )
                        {
                            LTCardPackOfferMessage = message;
                            ProcessLTCardPackOfferMessage();
                        }
                        else if ( LTCardPackOfferMessage.ExpiryTime < message.ExpiryTime )
                        {
                            LTCardPackOfferMessage = message;
                            ProcessLTCardPackOfferMessage();
                        }
                    }
                }
                break;

                case GameMessageType.EventAnnouncement:
                {
                    // Not gated on NUF, unlike the sale and offer cases.
                    if ( LTEventMessage == null )
                    {
                        LTEventMessage = message;
                        ProcessLTEventMessage();
                    }
                    else if ( LTEventMessage.ExpiryTime < message.ExpiryTime )
                    {
                        LTEventMessage = message;
                        ProcessLTEventMessage();
                    }
                }
                break;

                default:
                {
                    // Ignore this message
                }
                break;
            }

        }

        // Must run after the switch loop, because it compares previews against the final
        // LTEventName and active flags.
        ProcessEventPreviewMessages();
        // Runs for every message that passed Validate and is still active, whether or not it took a slot.
        foreach ( GameMessage message in ActiveLTMessages )
        {
            AddConfigOverrides(message);
        }
        // ClearMessages has already nulled the banner, so the priority order picks it afresh for
        // this set.
        UpdateBannerMessage();
        InvokeMessagesChanged();
    }

    public void OnImageDownloaded( GameMessage message )
    {
        // Only the banner's image affects listeners; downloads for other messages raise no change.
        if ( message == InboxBannerMessage )
        {
               InvokeMessagesChanged();
        }
    }

    /// <summary>
    /// Fills the banner only when it is empty, in the order event, IAP sale, card sale, card pack
    /// offer. A banner already set is kept even if a higher-priority slot fills later.
    /// </summary>
    private void UpdateBannerMessage()
    {
        // IF we do not have a banner yet, we check first LT event, then IAP sale, then CardSale then LT Card Pack Offer
        if(InboxBannerMessage == null)
        {
            InboxBannerMessage = LTEventMessage;
        }

        if(InboxBannerMessage == null)
        {
            InboxBannerMessage = IAPSaleMessage;
        }
        if(InboxBannerMessage == null)
        {
            InboxBannerMessage = CardSaleMessage;
        }
        if(InboxBannerMessage == null)
        {
            InboxBannerMessage = LTCardPackOfferMessage;
        }
    }

    private void ClearMessages()
    {
        // If we already had configEntries, we clear them first
        RemoteConfigGame config = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame;
        // Writes each override's PreviousValue back into the live config, in reverse of the order
        // the overrides were applied.
        for(int i = ConfigOverrides.Count - 1; i >= 0; i--)
        {
            ConfigOverrides[i].Info.SetValue(config, ConfigOverrides[i].PreviousValue);
        }
        ConfigOverrides.Clear();

        // The sale is disabled in the store before the reference is dropped; nothing here can
        // reach it afterwards.
        if(ActiveIAPSale != null)
        {
            Singleton<StoreManager>.Instance.DisableSale(ActiveIAPSale);
            ActiveIAPSale = null;
        }
        LTCardPackOffer = CardPackType.None;
        LTEventName = null;
        InboxBannerMessage = null;
        IAPSaleMessage = null;
        CardSaleMessage = null;
        LTCardPackOfferMessage = null;
        LTEventMessage = null;
        ActiveLTMessages.Clear();
    }

    /// <summary>
    /// Undoes one message's effects. A message can fill a slot and be the banner at once, so each
    /// check below is independent.
    /// </summary>
    private void MessageExpired(GameMessage message)
    {
        RemoteConfigGame config = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame;
        // Need to revert any config overrides from this message
        List<ConfigOverride> removeOverrides = ConfigOverrides.FindAll(co => co.Message == message);
        // Only this message's overrides are reverted; those of other messages stay applied.
        foreach(ConfigOverride co in removeOverrides)
        {
            // A later override of the same field stays applied and takes over the value to restore.
            int later = ConfigOverrides.FindIndex(ConfigOverrides.IndexOf(co) + 1, o => o.Info == co.Info);
            if(later >= 0)
            {
                ConfigOverrides[later].PreviousValue = co.PreviousValue;
            }
            else
            {
                co.Info.SetValue(config, co.PreviousValue);
            }
        }
        ConfigOverrides.RemoveIf(co => co.Message == message);

        // Was it our IAP Sale?
        if(message == IAPSaleMessage)
        {
            Singleton<StoreManager>.Instance.DisableSale(ActiveIAPSale);
            ActiveIAPSale = null;
            IAPSaleMessage = null;
        }
        if (message == CardSaleMessage)
        {
            CardSaleMessage = null;
        }
        if (message == LTCardPackOfferMessage)
        {
            LTCardPackOfferMessage = null;
            LTCardPackOffer = CardPackType.None;
        }
        if (message == LTEventMessage)
        {
            LTEventMessage = null;
            LTEventName = null;
        }
        // The slots were cleared above, so the fallback cannot pick the expired message again.
        if(message == InboxBannerMessage)
        {
            InboxBannerMessage = null;
            UpdateBannerMessage();
        }
    }

    // IAP SALE ------------------------------------------ //
    void ProcessIAPSaleMessage()
    {
        // Extract sale dictionary from Data
        if(!IAPSaleMessage.Data.ContainsKey(SaleDataKey))
        {
            Debug.Log("Missing sale key in IAP Sale Message!");
            IAPSaleMessage = null;
            return;
        }

        //Get the sale data string
        string saleDataString = IAPSaleMessage.Data[SaleDataKey] as string;

        if(string.IsNullOrEmpty(saleDataString.Trim()))
        {
            Debug.Log("Empty Sale data in IAP Sale Message!");
            IAPSaleMessage = null;
            return;
        }

        // Convert to dictionary
        Dictionary<string, object> saleDataDictionary = JSON.Deserialise(saleDataString) as Dictionary<string, object>;

        // Check it has a name in
        if(!saleDataDictionary.ContainsKey(MessageNameKey))
        {
            Debug.Log("Missing name key in data for IAP Sale Message!");
            IAPSaleMessage = null;
            return;
        }

        // Cleanup any active sale
        if(ActiveIAPSale != null)
        {
            Singleton<StoreManager>.Instance.DisableSale(ActiveIAPSale);
        }

        // Create the sale
        ActiveIAPSale = new SaleInformation();
        ActiveIAPSale.Name = saleDataDictionary[MessageNameKey] as string;

        // Priority?
        if (saleDataDictionary.ContainsKey(PriorityKey))
        {
            // The (long) unboxing succeeds only if the stored value is a boxed long; any other
            // boxed number type throws.
            ActiveIAPSale.Priority = (long)saleDataDictionary[PriorityKey];
        }

        // Expiry
        ActiveIAPSale.Expires = new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ).AddSeconds( IAPSaleMessage.ExpiryTime );

        // PPD payload
        object payLoadData = null;
        if (saleDataDictionary.TryGetValue(PayloadKey, out payLoadData))
        {
            var payLoadDict = payLoadData as IDictionary<string, object>;
            if(payLoadDict != null)
            {
                ActiveIAPSale.Payload = PayloadDescription.CreateFromDataTree(payLoadData as IDictionary<string, object>);
            }
        }

        // Products
        object productsData = null;
        if (saleDataDictionary.TryGetValue(ProductIdentifiersKey, out productsData))
        {
            List<object> productIdentfiersList = productsData as List<object>;
            foreach(object identifierData in productIdentfiersList)
            {
                // Entries that are not strings are skipped without logging.
                if(identifierData is string)
                {
                    ActiveIAPSale.ProductsIdentifiers.Add(identifierData as string);
                }
            }
        }

        // Store the sale data for use with analytics
        ActiveIAPSale.Data = saleDataDictionary;

        // Tell the store the sale is now on
        Singleton<StoreManager>.Instance.EnableSale(ActiveIAPSale);
    }
    // LT CARD OFFER ------------------------------------------ //
    void ProcessLTCardPackOfferMessage()
    {
        if(!LTCardPackOfferMessage.Data.ContainsKey(CardPackKey))
        {
            Debug.Log("Missing cardPack key in LTCardPackOffer Message!");
            LTCardPackOfferMessage = null;
            return;
        }

        // Unboxes as long, then narrows to int; unboxing a boxed long straight to int would throw.
        int cardOfferInt = (int)(long)LTCardPackOfferMessage.Data[CardPackKey];
        // Rejects numbers outside the enum, so LTCardPackOffer only ever holds a defined value or
        // None.
        if (Enum.IsDefined(typeof(CardPackType), cardOfferInt))
        {
            LTCardPackOffer = (CardPackType)cardOfferInt;
        }
        else
        {
            Debug.Log("Invalid cardPack type in LTCardPackOffer Message!");
            // Clearing the slot lets a later LTCardOffer message in the same list take it.
            LTCardPackOfferMessage = null;
            return;
        }
    }
    // LT EVENT ------------------------------------------ //
    void ProcessLTEventMessage()
    {
        if(!LTEventMessage.Data.ContainsKey(EventKey))
        {
            Debug.Log("Missing Event key in LTEvent Message!");
            LTEventMessage = null;
            return;
        }
        // A non-string value gives null here, leaving LTEventName unset while the slot stays
        // filled.
        LTEventName = LTEventMessage.Data[EventKey] as string;
    }

    /// <summary>
    /// Drops preview messages for events that are already announced or already running in this set.
    /// </summary>
    void ProcessEventPreviewMessages()
    {
        // FindAll returns a separate list, so removing from ActiveLTMessages inside the loop does
        // not disturb the iteration.
        List<GameMessage> eventPreviewMessages = ActiveLTMessages.FindAll(m => m.Type == GameMessageType.EventPreview);
        foreach (GameMessage m in eventPreviewMessages)
        {
            if (!m.Data.ContainsKey(EventKey))
            {
                Debug.Log("Missing Event key in LTEvent Message!");
                return;
            }

            string eventName = m.Data[EventKey] as string;

            // Remove any preview messages for queued events. Another preview will always follow
            if (!string.IsNullOrEmpty(LTEventName) && eventName == LTEventName)
            {
                ActiveLTMessages.Remove(m);
            }
            // Remove preview messages for iapsale events if iapsale is already active
            else if (IsIAPSaleActive && eventName == "IAPSale")
            {
                ActiveLTMessages.Remove(m);
            }
            // Remove preview messages for cardsale events if cardsale is already active
            else if (IsCardSaleActive && eventName == "CardSale")
            {
                ActiveLTMessages.Remove(m);
            }
            // Remove preview messages for ltcardpackoffer events if ltcardpackoffer is already active
            else if (IsLTCardOfferActive && eventName == "LTCardOffer")
            {
                ActiveLTMessages.Remove(m);
            }
        }
    }

    /// <summary>
    /// Applies each key in the message's config JSON to the public RemoteConfigGame field of the
    /// same name. It records the old value so MessageExpired, ClearMessages and RefreshOverrides
    /// can restore or reapply it. Unknown keys are logged and skipped. A value of the wrong type
    /// throws before SetValue, so the field stays unchanged and no override is recorded.
    /// </summary>
    void AddConfigOverrides(GameMessage message)
    {
        // See if the message has a config override
        if(!message.Data.ContainsKey(ConfigDataKey))
        {
            return;
        }

        // Convert to string
        string configDataString = message.Data[ConfigDataKey] as string;
        if(string.IsNullOrEmpty(configDataString.Trim()))
        {
            return;
        }

        // Convert to dictionary
        Dictionary<string, object> configDataDictionary = JSON.Deserialise(configDataString) as Dictionary<string, object>;

        // Loop through each entry in the dictionary for the config data and find it's corresponding key in RemoteConfigGame
        RemoteConfigGame config = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame;
        // Type.GetField(string) finds only public fields, by exact case-sensitive name; properties
        // are not matched.
        Type t = config.GetType();
        foreach(KeyValuePair<string, object> entry in configDataDictionary)
        {
            try
            {
                // Find the entry in the config object, we also store the previous value so that we can set it back when the message expires
                FieldInfo info = t.GetField(entry.Key);
                if(info == null)
                {
                    Debug.Log(string.Format("LTEManager - {0} does not exist in RemoteConfigGame", entry.Key));
                    continue;
                }

                object previous = info.GetValue(config);
                // Replace the value
                //Note that if the value is an int,long or float, we need to cast to an ObfuscatedType.
                object convertedValue = null;
                // FieldInfo.SetValue applies no user-defined conversions, so the wrapper value is
                // built here by explicit cast. The float path accepts only a boxed double and the
                // int path only a boxed long; anything else throws and is logged below.
                if(info.FieldType == typeof(ObfuscatedFloat))
                {
                    convertedValue = (ObfuscatedFloat)Convert.ToSingle((double)entry.Value);
                    info.SetValue(config, convertedValue);
                }
                else if(info.FieldType == typeof(ObfuscatedInt))
                {
                    // Convert.ToInt32 throws OverflowException for values outside the int range,
                    // and the catch below logs it.
                    convertedValue = (ObfuscatedInt)Convert.ToInt32((long)entry.Value);
                    info.SetValue(config, convertedValue);
                }
                else
                {
                    convertedValue = entry.Value;
                    info.SetValue(config, convertedValue);
                }

                // Remember this override
                ConfigOverride newOverride = new ConfigOverride();
                newOverride.Message = message;
                newOverride.Info = info;
                // Kept so RefreshOverrides can write it again after a remote config reload.
                newOverride.OverrideValue = convertedValue;
                newOverride.PreviousValue = previous;
                ConfigOverrides.Add( newOverride );
            }
            catch(Exception e)
            {
                Debug.Log(string.Format("LTEManager - {0} has type mismatch between Override and RemoteConfigGame", entry.Key));
                Debug.LogException(e);
            }
        }
    }

    /// <summary>
    /// After a reload the fields hold the new remote values. These become each override's
    /// PreviousValue before the override is written over them, so a later expiry restores the
    /// reloaded value, not the value from before the load.
    /// </summary>
    private void RefreshOverrides()
    {
        // Remote config has been changed (this implies we're going to be overriding the local config), so we swap the overrides with the local config
        RemoteConfigGame config = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame;
        foreach(ConfigOverride co in ConfigOverrides)
        {
            //cache the previous
            co.PreviousValue = co.Info.GetValue(config);
            //Apply our overrides.
            co.Info.SetValue(config, co.OverrideValue);
        }
    }
}
