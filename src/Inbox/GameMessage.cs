/*
 * Wraps one inbox message, built either from a server message or locally, and decides how it is
 * shown, sorted, validated, expired, marked read and acted on. The constructor fills display text
 * from the string table, sets per-type behaviour flags, then starts an optional image download.
 * InboxManager validates each message, calls ApplyEffect on those that activate immediately, and
 * polls HasExpired and DoRemoveMessage to drop them. ApplyEffect dispatches by type to claim
 * rewards, open stores or screens, or flag the message read. FlagMessageAsRead either reports to
 * the messaging service or player profile, or marks the message read locally; GameMessageMulti
 * groups several server messages under one entry.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using MelriLor.PCubed;
using MelriLor.PCubed.Services;

using Profile;


///////////////////////////////////////
/// GameMessage Class
///////////////////////////////////////

public class GameMessage : IComparable
{
	// Message keys
	protected const string DataLeaderboardName = "LeaderboardName";
	protected const string DataRewardName      = "Reward";
	protected const string DataTierName        = "Tier";
    protected const string DataRewardsName     = "Rewards";

    // Customer Support keys
    protected const string DataCSEffect    = "Effect";
    protected const string DataCSParamInt  = "ParamInt";
    protected const string DataCSParamString = "ParamString";

    // Downloaded image URL
    protected const string DataSaleImageURL     = "image_url";

    // Public Members
    public Inbox.GameMessageType Type;
	/// <summary>
	/// For event, sale, customer support and app announcement messages, Title and Text arrive as
	/// string table keys and the constructor replaces them with their translations.
	/// </summary>
	public string Text;
	public string Title;
	public string ButtonText;

	/// <summary>
	/// True only when the message came from the server, so local messages never expire through
	/// HasExpired and ToString prints no remaining time for them.
	/// </summary>
	protected bool m_hasExpiry;

	/// <summary>
	/// Null for locally created messages and for GameMessageMulti; IsAppMessage then returns false
	/// and MarkPCubedRead does nothing.
	/// </summary>
	private Message m_pCubedMessage;
	
	// List of message types, in the order they should appear in the inbox
	private List<Inbox.GameMessageType> m_gameMessageTypeOrder = new List<Inbox.GameMessageType>()
	{
		Inbox.GameMessageType.AppAnnouncement,
		Inbox.GameMessageType.EventPreview,
		Inbox.GameMessageType.EventAnnouncement,
		Inbox.GameMessageType.IAPSale,
		Inbox.GameMessageType.CardSale,
		Inbox.GameMessageType.LTCardOffer,
		Inbox.GameMessageType.LeaderboardReward,
		Inbox.GameMessageType.CustomerSupport,
        Inbox.GameMessageType.EnergyReward,
        Inbox.GameMessageType.FacebookReward
    };
	
	// Constructor
	public GameMessage()
	{
	}

	/// <summary>
	/// Defaults every flag to false, copies timing, version and data from the server message when
	/// one is given, then applies per-type text and behaviour. For example, an EventPreview becomes
	/// persistent until expiry and activates immediately, while a FacebookLogin gets fixed text and
	/// is flagged as a local user message.
	/// </summary>
	public GameMessage(Message pCubedMessage, Inbox.GameMessageType messageType, string text, string titleText, IDictionary<string, object> data = null, bool isTestMessage = false, object testData = null )
	{

		m_pCubedMessage = pCubedMessage;
		Type = messageType;
		Text = text;
		Title = titleText;
		ButtonText = string.Empty;

		IsRead = false;
		IsExpired = false;
		IsValid = false;
		PersistentUntilExpiry = false;
		ActivatesImmediately = false;
		HideMessage = false;
		DownloadedTexture = null;
		IsTestMessage = isTestMessage;
		TestData = testData;

		if( data != null )
		{
			// Caller data is kept only when non-null, and is replaced below by the server
			// message's data whenever a server message exists.
			Data = data;
		}

		if (m_pCubedMessage != null)
		{
			// The server expiry is divided by 1000 before being stored; GetTimeRemaining passes
			// this stored value to Helpers.EpochTimeToUTCTime.
			ExpiryTime = m_pCubedMessage.ExpiryTime / 1000;

			if (m_pCubedMessage.Data.ContainsKey("Version"))
			{
				Version = Convert.ToInt32(m_pCubedMessage.Data["Version"]);
			}
			else 
			{
				// A missing Version key makes Validate reject the message unless it is a test
				// message.
				Version = InboxManager.InvalidMessageVersion;
			}

			m_hasExpiry = true;

			Data = m_pCubedMessage.Data;

			GUID = m_pCubedMessage.GUID;
		}
		else
		{
			m_hasExpiry = false;
		}

		global::Data.StringTableData stringTable = global::Data.Database.Instance.GetData<global::Data.StringTableData>();

		if (Type == Inbox.GameMessageType.LeaderboardReward)
		{
            // Test leaderboard rewards keep the Text passed by the caller; real ones build it from
            // the Tier entry of the server data.
            Title = stringTable.Translate("ID_LEADERBOARD_REWARD_TITLE");
			
			// If it is a test message we want to replace its message with the
			// message passed in otherwise we will want to grab the tier info 
			// so we can show the correct reward.
			if( !IsTestMessage )
			{
                Text = stringTable.TranslateWithParameter("ID_LEADERBOARD_REWARD_TEXT", m_pCubedMessage.Data[DataTierName]);
    
            }
			
			ButtonText = stringTable.Translate("ID_LEADERBOARD_REWARD_BUTTON");
		}
        else if( Type == Inbox.GameMessageType.FacebookReward )
        {
            Title = stringTable.Translate("ID_INBOX_FB_REWARD_TITLE");
            Text = stringTable.Translate("ID_INBOX_FB_REWARD_MESSAGE");
            ButtonText = stringTable.Translate("ID_LEADERBOARD_REWARD_BUTTON");
        }
        else if( Type == Inbox.GameMessageType.EnergyReward )
        {
            Title = stringTable.Translate("ID_ENERGY_REWARD_TOKEN_GIFT_TITLE");
            Text = stringTable.TranslateWithParameter("ID_ENERGY_REWARD_TOKEN_GIFT_MESSAGE", m_pCubedMessage.Data["Name"]);
			ButtonText = stringTable.Translate("ID_ENERGY_REWARD_TOKEN_GIFT_BUTTON");
		}
		else if (Inbox.GameMessageTypeExt.IsLTEMessage(Type))
		{
			// Sale and event messages use a "buttonText" key from the data when present, otherwise
			// a default event label, and stay in the inbox until expiry even after being read.
			Title = stringTable.Translate(Title);
            Text = stringTable.Translate(Text);

            if (m_pCubedMessage.Data.ContainsKey("buttonText"))
			{
				ButtonText = stringTable.Translate(m_pCubedMessage.Data["buttonText"] as string);
			}
			else
			{
				ButtonText = stringTable.Translate("ID_EVENT_BUTTON");
			}

			PersistentUntilExpiry = true;

			if (Type == Inbox.GameMessageType.EventPreview)
			{
				ActivatesImmediately = true;
			}
		}
		else if (Type == Inbox.GameMessageType.CustomerSupport)
		{
			Title = stringTable.Translate(Title);
            Text = stringTable.Translate(Text);
			ButtonText = stringTable.Translate("ID_CUSTOMER_SUPPORT_BUTTON");
		}
		else if (Type == Inbox.GameMessageType.AppAnnouncement)
		{
			Title = stringTable.Translate(Title);
            Text = stringTable.Translate(Text);

            // The "persistent" entry is cast straight to long, so it must be stored as a boxed
            // long. A value of 1 makes the announcement persistent and auto-activated, and
            // ButtonText is left empty; any other value or a missing key gives a normal
            // announcement with a button.
            if (m_pCubedMessage.Data.ContainsKey("persistent") && ((long)m_pCubedMessage.Data["persistent"] == 1))
			{
				PersistentUntilExpiry = true;
				ActivatesImmediately = true;
			}
			else 
			{
				PersistentUntilExpiry = false;
				ActivatesImmediately = false;
				if (m_pCubedMessage.Data.ContainsKey("buttonText"))
				{
					ButtonText = stringTable.Translate(m_pCubedMessage.Data["buttonText"] as string);
				}
				else 
				{
					ButtonText = stringTable.Translate("ID_CUSTOMER_SUPPORT_BUTTON");
				}
			}

		}
		else if (Type == Inbox.GameMessageType.LeaderboardAnnouncement)
		{
			// Hidden from the inbox list; because it activates immediately, InboxManager applies
			// it on refresh, which pushes reward tiers and tournament expiry into their managers.
			PersistentUntilExpiry = true;
			ActivatesImmediately = true;
			HideMessage = true;
		}
		else if (Type == Inbox.GameMessageType.ForcedCloudSave)
		{
			// Hidden and applied automatically, so the cloud save is forced without the player
			// opening it.
			HideMessage = true;
			ActivatesImmediately = true;
		}
		else if( Type == Inbox.GameMessageType.FacebookLogin )
		{
			Title = stringTable.Translate("ID_FACEBOOK_LOGIN_INBOX_TITLE");
			Text = stringTable.Translate("ID_FACEBOOK_LOGIN_INBOX_BODY");
			ButtonText = stringTable.Translate("ID_CONNECTACTION");

			// Marking it local makes FlagMessageAsRead set IsRead directly instead of contacting
			// the messaging service.
			IsLocalUserMessage = true;
		}
		else if( Type == Inbox.GameMessageType.TopTierBragging )
		{
			// The same profile count feeds both the body text and the badge sprite, so the two
			// always match.
			int topTierCount = PlayerProfile.PCubed.TopTierCount;

			Title = stringTable.Translate("ID_BRAGGING_INBOX_TITLE");
			Text = stringTable.TranslateWithParameter("ID_BRAGGING_INBOX_BODY", topTierCount);
			ButtonText = stringTable.Translate("ID_BRAGGING_INBOX_COLLECT");

			Icon = PersistentObjectComponent<PrizeTierTextures>.Instance.GetTopTierBadgeSprite(topTierCount);

			IsLocalUserMessage = true;
		}

		// Runs last so the image URL lookup sees Data after any server data has replaced the
		// caller's dictionary.
		LoadImage();

    }


	///////////////////////////////////////
	// Comparable interface
    int IComparable.CompareTo(object otherObject)
    {
		// Sorts by position in m_gameMessageTypeOrder, ties broken by ExpiryTime. Example:
		// CardSale (index 4) against LeaderboardReward (index 6) gives -1, so the sale sorts
		// first. A type absent from the list, such as BattleReport, gets index -1 and is pushed
		// below every listed type; two unlisted types compare equal on type and fall through to
		// the expiry comparison.
		GameMessage otherMessage = (GameMessage)otherObject;

		int thisType = m_gameMessageTypeOrder.IndexOf(Type);
		int otherType = m_gameMessageTypeOrder.IndexOf(otherMessage.Type);

		int typeCompare =  thisType.CompareTo(otherType);

		if (typeCompare == 0) {
			// same type, so sort by expiry time instead (shortest first)
			return otherMessage.ExpiryTime.CompareTo(ExpiryTime);
		} else {
			// if either type isn't found, then it goes to the bottom 
			if( thisType == -1 )
			{
				return 1;
			}
			else if(otherType == -1 )
			{
				return -1;
			}

			return typeCompare;
		}
    }
	
	///////////////////////////////////////
	public int Version { get; protected set; }

	public UnityEngine.Sprite Icon { get; set; }
	
	public string GUID { get; set; }
	
	public IDictionary<string, object> Data { get; protected set; }
	
	public Texture2D DownloadedTexture { get; protected set; }
	
	public bool IsRead  { get; protected set; }
	
	public bool IsValid { get; protected set; }

	public bool IsLocalUserMessage { get; protected set; }

	public bool IsExpired { get; protected set; }
	
	public bool PersistentUntilExpiry { get; protected set; }

	public bool ActivatesImmediately { get; protected set; }
	
	public bool HideMessage { get; protected set; }
	
	public long ExpiryTime { get; protected set; }
	
	public bool IsTestMessage { get; protected set; }

	public object TestData { get; protected set; }
	

	/// <summary>
	/// True for server messages that are not user messages; InboxManager uses this to restore their
	/// read state from the player profile.
	/// </summary>
	public bool IsAppMessage { get { return m_pCubedMessage != null && !m_pCubedMessage.IsUserMessage; } }


	public override string ToString()
	{
		return string.Format("GameMessage: type={0}, expiry={1}", Type, m_hasExpiry ? GetTimeRemaining().ToString() : "none");
	}


	/// <summary>
	/// Polled every frame by InboxManager; a true result removes the message from the list.
	/// </summary>
	public bool DoRemoveMessage()
	{
		// Remove FB login message if they have logged in.
		if( Type == Inbox.GameMessageType.FacebookLogin )
		{
			// A FacebookLogin message is dropped, together with its record in the profile, as soon
			// as Facebook authentication has succeeded.
			if( PersistentObjectComponent<MCTPCubedManager>.Instance.FacebookAuthenticated )
			{
				PersistentObjectComponent<InboxManager>.Instance.RemoveLocalUserMessage( this );
				return true;
			}
		}

		// Read messages that are persistent until expiry stay in the inbox; only expiry removes
		// them.
		return IsExpired || ( !PersistentUntilExpiry && IsRead );
	}


	/// <summary>
	/// Returns whole seconds from the computed server time to ExpiryTime. With reliable time a past
	/// expiry clamps to 0, for example -30 s gives 0; when reliability is anything else the result
	/// is clamped to at least 1, so HasExpired returns false until reliable time returns.
	/// </summary>
	public int GetTimeRemaining()
	{
		TimeService timeService = CoreObjectManager.ServiceManager.GetService<TimeService>();
		TimeSpan span = Helpers.EpochTimeToUTCTime(ExpiryTime) - timeService.ComputedCurrentServerTime;

		// In normal circumstances ( without us messing with client time ). then use the spans seconds as expiry time
		// this will make messages expire at the correct time.

		// however if we're offline and we've interfered with the device time then fail safe as conditions below.
		// Not sure this is the best method but it is a better gauge than holding on to these messages for ever etc.
		if (timeService.ServerTimeReliability != TimeService.Reliability.TimeReliable)
		{
			// to ensure this message disappears we have made a first time failsafe, and return a 1 sec timeout
			return Mathf.Max(1, (int)span.TotalSeconds);
		}
		else
		{
			// account for timer jumping
			// if time span difference is minus then it is returning 0 which will expire these messages immediately
			 return Mathf.Max(0, (int)span.TotalSeconds);
		}
    }
	
	/// <summary>
	/// Messages without a server expiry never report expired.
	/// </summary>
	public bool HasExpired()
	{
		return m_hasExpiry && GetTimeRemaining() <= 0;
	}
	
	/// <summary>
	/// A leaderboard announcement also tells OnlineState it has ended; setting IsExpired makes
	/// DoRemoveMessage return true on the same update pass.
	/// </summary>
	public void Expire()
	{
		if (Type == Inbox.GameMessageType.LeaderboardAnnouncement)
		{
			PersistentObjectComponent<OnlineState>.Instance.LeaderboardAnnouncementExpired();
		}
		
		IsExpired = true;
	}

	/// <summary>
	/// forceRead sets IsRead up front. Server messages that are not persistent, local or test are
	/// then reported through MarkPCubedRead, where the callback may run later. Every other message
	/// is marked read here and the callback is invoked at once with true.
	/// </summary>
	public void FlagMessageAsRead(bool forceRead = false, Action<bool> onMessageMarkedRead = null)
	{
		if (forceRead)
		{
			IsRead = true;
		}

		if( !PersistentUntilExpiry && !IsLocalUserMessage && !IsTestMessage )
		{
			MarkPCubedRead(onMessageMarkedRead);
		}
		else
		{
			IsRead = true;

			if (onMessageMarkedRead != null)
			{
				onMessageMarkedRead(true);
			}
		}
	}

	public void FlagMessageAsLocal()
	{
		IsLocalUserMessage = true;
	}

	/// <summary>
	/// Does nothing, and never invokes the callback, when there is no server message.
	/// </summary>
	public virtual void MarkPCubedRead(Action<bool> onMessageMarkedRead = null)
	{
		if( m_pCubedMessage != null )
		{
			if( m_pCubedMessage.IsUserMessage )
			{
				MessagingService messageService = CoreObjectManager.ServiceManager.GetService<MessagingService>();
				messageService.MarkMessageRead( m_pCubedMessage, delegate( bool success, int guid )
				{
					// Set in the service callback whether or not the service reported success, so
					// a failed report still removes a non-persistent message.
					IsRead = true;
					
					if (onMessageMarkedRead != null)
					{
						onMessageMarkedRead(success);
					}

				});
			}
			else
			{
				// Mark silently as read
				IsRead = true;
				
				// App messages are recorded by GUID in the player profile; the callback receives
				// the result of that store rather than a server reply.
				bool success = PlayerProfile.PCubed.StoreReadAppMessage(GUID);

				if (onMessageMarkedRead != null)
				{
					onMessageMarkedRead(success);
				}
			}
		}
	}

	/// <summary>
	/// Starts a download only when Data holds an "image_url" entry that is not the empty string.
	/// </summary>
	public void LoadImage()
	{
		if( this.Data == null )
		{
			return;
		}
		
		if(this.Data.ContainsKey(DataSaleImageURL))
		{
			string url = this.Data[DataSaleImageURL] as string;
			
			if( url != string.Empty )
			{
				WWW www = new WWW( url );
				// The coroutine runs on the InboxManager component, since GameMessage is a plain
				// class with no coroutine host of its own.
				PersistentObjectComponent<InboxManager>.Instance.StartCoroutine( GetWWWImage( www ) );
			}
		}
	}

	/// <summary>
	/// On success the texture is stored, InboxManager listeners are told messages changed, and
	/// LTEManager is handed this message; on failure only an error is logged and DownloadedTexture
	/// stays null.
	/// </summary>
	public IEnumerator GetWWWImage( WWW www )
	{
		yield return www;
		
		if( string.IsNullOrEmpty (www.error) )
		{
			DownloadedTexture = www.texture;
			
			PersistentObjectComponent<InboxManager>.Instance.MessagesReady();

            //handling image download for special offers
            PersistentObjectComponent<LTEManager>.Instance.OnImageDownloaded( this );
        }
        else
        {
			// IMAGE LOADING FAILED
			ErrorTypes.LogError(ErrorType.DownloadingImageFailed);
        }
    }

	/// <summary>
	/// Already-read messages are hidden unless persistent, and messages that never passed Validate
	/// are hidden, before any effect runs. Otherwise the Type selects the action; types without a
	/// case are simply flagged read.
	/// </summary>
	public void ApplyEffect()
	{
		if (IsRead)
		{
			Debug.LogError("Attempting to execute an already read message!");
			if (!PersistentUntilExpiry)
			{
				HideMessage = true;
			}
			return;
		}
		
		if (!IsValid)
		{
			Debug.LogError ("Message did not pass validation. Should not even be in the Inbox!");
			HideMessage = true;
			return;
		}
		
		switch (Type)
		{
			case Inbox.GameMessageType.LeaderboardAnnouncement:
				HandleLeaderboardAnnouncement();
				break;
			case Inbox.GameMessageType.LeaderboardReward:
				ClaimRewardPopup();
				break;
			case Inbox.GameMessageType.FacebookReward:
				ClaimFacebookReward();
				break;
			case Inbox.GameMessageType.CustomerSupport:
				ClaimCustomerSupport();
				break;
            case Inbox.GameMessageType.EnergyReward:
                ClaimEnergyReward();
                break;
			case Inbox.GameMessageType.ForcedCloudSave:
				ForceUserCloudSave();
				break;
			case Inbox.GameMessageType.IAPSale:
				ShowIAPStore();
				break;
			case Inbox.GameMessageType.CardSale:
				ShowCardStore(false);
				break;
			case Inbox.GameMessageType.LTCardOffer:
				ShowCardStore(true);
				break;
			case Inbox.GameMessageType.EventAnnouncement:
				ShowEventScreen();
				break;
			case Inbox.GameMessageType.FacebookLogin:
				ShowFacebookLogin();
				break;
			case Inbox.GameMessageType.TopTierBragging:
				ShowTopTierBragging();
				break;
		case Inbox.GameMessageType.AppAnnouncement:
			// Forcing read sets IsRead before FlagMessageAsRead decides whether to report, so the
			// announcement counts as read even while an app message is still being stored in the
			// profile.
			FlagMessageAsRead(true);
			break;
			
				
			default:
				// The BattleReport message and unknown message types 
				FlagMessageAsRead();
				break;
		}
	}

	private void HandleLeaderboardAnnouncement()
	{
		// Both data entries used here are required by Validate for this type.
		PersistentObjectComponent<RewardTierManager>.Instance.SetRewardTiers(m_pCubedMessage.Data[DataRewardsName] as List<System.Object>);
		PersistentObjectComponent<TournamentTimer>.Instance.SetTournamentExpiry(ExpiryTime);
		PersistentObjectComponent<OnlineState>.Instance.LeaderboardAnnouncementReceived(m_pCubedMessage.Data[DataLeaderboardName] as string);

		// No Analytics, we'll handle that when leaderboard tiers are confirmed
	}
	
	/// <summary>
	/// Needs OnlineState to allow reading messages; otherwise an error popup is shown and nothing
	/// changes.
	/// </summary>
	private void ClaimRewardPopup()
	{
		if (!PersistentObjectComponent<OnlineState>.Instance.CanReadMessages())
		{
			PopupHandler.ShowErrorMessage(ErrorType.OnlineRequired);

			return;
		}

		if (IsTestMessage)
		{
			// Test messages pass their GUID where a real message passes its reward string, and
			// record no analytics.
			TournamentPrizes.Show(GUID, this);
		}
		else
		{
			string rewardString;

			// A missing or empty Reward entry shows an error and leaves the message unread.
			if (!this.Data.TryGetTypedValue(DataRewardName, out rewardString) ||
			    string.IsNullOrEmpty(rewardString))
			{
				PopupHandler.ShowErrorMessage(ErrorType.InvalidRewardData);

				return;
			}

			TournamentPrizes.Show(rewardString, this);
			
			AnalyticsManager.OnInboxMessageRead (Type);
		}

	}

	/// <summary>
	/// Blocks input and shows a loading popup, then marks the message read; tokens are granted only
	/// inside the callback and only on success, so a failed read grants nothing and just clears the
	/// shield and popup.
	/// </summary>
	private void ClaimEnergyReward()
	{
		if (!PersistentObjectComponent<OnlineState>.Instance.CanReadMessages())
		{
			PopupHandler.ShowErrorMessage(ErrorType.OnlineRequired);

			return;
		}

		// Need to block the users from going back.
		InputShield.EnableInputShield();
		PopupHandler.ShowLoadingPopup("ID_CONNECTION_PROGRESS");

		FlagMessageAsRead(false, (bool success) =>
        {
			if (success)
			{
				Profile.PlayerProfile.Tokens.Increase((int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Energy_Token_Reward_Amount, false);
				AnalyticsManager.OnInboxMessageRead(Type);			
				Profile.PlayerProfile.Save();

				// When synchronisation reports true the shield and popup are left up here; only a
				// false result clears them in this method.
				if (!PersistentObjectComponent<MCTPCubedManager>.Instance.SynchronisePrivateUserState(false))
				{
					PopupHandler.HideLoadingPopup();
					InputShield.DisableInputShield();
				}
			}
			else
			{
				PopupHandler.HideLoadingPopup();
				InputShield.DisableInputShield();
			}
		});
	}

	/// <summary>
	/// The profile flag is set before the read request, but the save itself waits until the read
	/// succeeds.
	/// </summary>
	private void ForceUserCloudSave()
	{
		PlayerProfile.PCubed.ForceSaveUserState = true;

		FlagMessageAsRead(false, (bool success) =>
		{
			if(success)
			{
				PersistentObjectComponent<MCTPCubedManager>.Instance.ForceSavePrivateUserState();
			}
		});
	}
	/// <summary>
	/// Rewards are granted only when Data holds a non-null "rewards" list. Because these messages
	/// are added locally, FlagMessageAsRead marks them read at once, so DoRemoveMessage drops them
	/// on the next update after the profile record is removed. Analytics fire even when no rewards
	/// were found.
	/// </summary>
	private void ClaimFacebookReward()
	{

        InputShield.DisableInputShield();

        List<GameReward> rewards;
        if (this.Data.TryGetTypedValue<List<GameReward>>("rewards", out rewards))
        {
            if (rewards != null)
            {
                FlagMessageAsRead(false, null);

                PersistentObjectComponent<InboxManager>.Instance.RemoveLocalUserMessage(this);


                PersistentObjectComponent<RewardHandler>.Instance.AddRewards(rewards);
            }
            
            
        }
        
        AnalyticsManager.OnInboxMessageRead(Type);
    }
	

	/// <summary>
	/// Effect, integer and string parameters are all required by Validate for this type; the
	/// message itself is handed to RewardHandler along with them.
	/// </summary>
	private void ClaimCustomerSupport()
	{
        if (!PersistentObjectComponent<OnlineState>.Instance.CanReadMessages())
        {
            PopupHandler.ShowErrorMessage(ErrorType.OnlineRequired);
            return;
        }
        InputShield.EnableInputShield(); 

		int effect = Convert.ToInt32(m_pCubedMessage.Data[DataCSEffect]);
		int paramInt = Convert.ToInt32(m_pCubedMessage.Data[DataCSParamInt]);
		string paramString = m_pCubedMessage.Data[DataCSParamString] as string;

		PersistentObjectComponent<RewardHandler>.Instance.ClaimCustomerSupport((CustomerSupportEffect)effect, paramInt, paramString, this);

		AnalyticsManager.OnInboxMessageRead (Type);
	}

    /// <summary>
    /// Result handler for a message send: the input shield is always lowered, and the message is
    /// only flagged read when the send succeeded.
    /// </summary>
    public void EnergyRequestSent(bool success, long unknown)
    {
        InputShield.DisableInputShield();

        if (!success)
        {
            PopupHandler.ShowErrorMessage(ErrorType.UserMessageSendFailure);
            return;
        }

        FlagMessageAsRead();
    }

	
	public void ShowIAPStore()
	{
		AnalyticsManager.OnIAPStoreEnter("InboxBannerButtonTap");

		UIPopupManager.ShowPopup("IAPStore");
	}
	
	/// <summary>
	/// Exactly one of the two store tab flags is set, chosen by showLTOffer.
	/// </summary>
	public void ShowCardStore(bool showLTOffer)
	{
        AnalyticsManager.OnCardStoreEnter("InboxBannerButtonTap");

        CardStore.ShowLTTabOnEnter = showLTOffer;
        CardStore.ShowDefaultTabOnEnter = !showLTOffer;

        UIPopupManager.ShowPopup("CardStore");
	}

	/// <summary>
	/// Only online play continues; the services are refreshed first, then the UI root animator is
	/// sent the message's "buttonTrigger", or a default multiplayer trigger when the key is absent.
	/// The message is not flagged read here.
	/// </summary>
	public void ShowEventScreen()
    {
		// In the case LTE messages are icoming in but we don't have a data connection Event Menus will not display properly, so best not to send the player to one
		// NB: reward E2E manager queue will handle the situation when reward found on network has not been collected so will bring the player in automatically when we regain connection
		if (PersistentObjectComponent<OnlineState>.Instance.IsGameOnline ())
		{
			MCTPCubedManager.PCubedRefreshServices();
		} 
		else
		{
			PopupHandler.ShowErrorMessage(ErrorType.OnlineRequired);
			return;
		}

		// Without an object tagged "UIRoot" no trigger is sent, but popups are still closed.
		GameObject uiFlowRoot = GameObject.FindGameObjectWithTag ("UIRoot");
		if (uiFlowRoot)
		{
			Animator animator = uiFlowRoot.GetComponent<Animator> ();
			if( this.Data.ContainsKey( "buttonTrigger" ) )
			{
				animator.SetTrigger ( this.Data[ "buttonTrigger" ] as string );
			}
			else
			{
				animator.SetTrigger ( "inbox.goto_multiplayer" );
			}
		}

		// no analytics required for this event.

		UIPopupManager.CloseAllPopups();
	}

	public void ShowFacebookLogin()
	{
		// No analytics required here.
		FacebookUpSellHandler.BringInUpsell(FacebookUpSellHandler.Invoker.User, null);
		UIPopupManager.ShowPopup("FacebookNUF");
	}

	/// <summary>
	/// Local message, so it is marked read immediately; removing the profile record keeps it from
	/// being recreated, and the next update drops it from the list.
	/// </summary>
	private void ShowTopTierBragging()
	{
		FlagMessageAsRead();
		
		InboxManager inbox = PersistentObjectComponent<InboxManager>.Instance;
		inbox.RemoveLocalUserMessage(this);
	}

	/// <summary>
	/// Test messages always pass. Others fail on a missing Version (-1) or a Version above
	/// InboxManager.CurrentMessageVersion, then on any required data key missing for their type.
	/// Types with no key list pass once the version checks hold; a local FacebookLogin message
	/// keeps the default Version 0 and passes. A failure leaves IsValid unchanged, which is false
	/// for a new message.
	/// </summary>
	public bool Validate()
	{
		if (IsTestMessage)
		{
			IsValid = true;
			return true;
		}
		
		// Version type
		if (Version == InboxManager.InvalidMessageVersion)
		{
			Debug.LogWarning("Message has invalid message version! Ignoring...");
			return false;
		}
		
		// Version
		if (Version > InboxManager.CurrentMessageVersion)
		{
			Debug.LogWarning("Message has a higher version than our Inbox! Ignoring...");
			return false;
		}
		
		// CSE side validation has failed some messages slipping in, so we'll have to client validate as well
		List<string> validationList = new List<string>();
		
		if (Type == Inbox.GameMessageType.LeaderboardAnnouncement)
		{
			validationList = new List<string>()
			{
				DataLeaderboardName,
				DataRewardsName,
			};
		}
		else if (Type == Inbox.GameMessageType.LeaderboardReward)
		{
			validationList = new List<string>()
			{
				DataTierName,
				DataRewardName,
			};
		}
        else if (Type == Inbox.GameMessageType.CustomerSupport)
        {
            validationList = new List<string>()
            {
				DataCSEffect,
				DataCSParamInt,
				DataCSParamString,
            };
        }
		else if (Type == Inbox.GameMessageType.BattleReport)
		{
			validationList = new List<string>()
			{
				"OpponentWon",
				"OpponentAlias",
				"OpponentRank",
				"OpponentMonster",
				"PopulationLoss",
				"ExperienceGain",
				"OpponentMonsterLevel",
			};
		}
		else if (Type == Inbox.GameMessageType.IAPSale)
		{
			validationList = new List<string>()
			{
				DataSaleImageURL,
				"sale", 
			};
		}
		else if( Type == Inbox.GameMessageType.CardSale )
		{
			validationList = new List<string>()
			{
				DataSaleImageURL,
			};
		}
		else if( Type == Inbox.GameMessageType.LTCardOffer )
		{
			validationList = new List<string>()
			{
				DataSaleImageURL,
				"cardPack", 
			};
		}
		else if( Type == Inbox.GameMessageType.EventAnnouncement )
		{
			validationList = new List<string>()
			{
				DataSaleImageURL,
				"event", 
			};
		}
		else if (Type == Inbox.GameMessageType.EventPreview)
		{
			validationList = new List<string>()
			{
				"event", 
			};
		}
		
		// Example: a LeaderboardReward whose data has "Tier" but no "Reward" fails on the second
		// key and returns false.
		foreach (string targetKey in validationList)
		{
			if (!m_pCubedMessage.Data.ContainsKey(targetKey))
			{
				Debug.LogWarning(targetKey + " parameter missing from " + Type + " message! Ignoring...");
				return false;
			}
		}
		
		// Validation checks have passed!
		IsValid = true;
		return true;
	}
}

///////////////////////////////////////
/// Multi Message Class
///////////////////////////////////////

public class GameMessageMulti : GameMessage
{
    /// <summary>
    /// All the server messages grouped under this single inbox entry.
    /// </summary>
    private List<Message> m_pCubedMessages;

    /// <summary>
    /// Uses the base parameterless constructor, so no per-type text or flags are applied. The list
    /// must be non-empty because its first element seeds the expiry; the latest expiry among the
    /// messages is kept and divided by 1000 like a single message's.
    /// </summary>
    public GameMessageMulti(List<Message> pCubedMessages, Inbox.GameMessageType messageType, string text)
    {
        m_pCubedMessages = pCubedMessages;
        Type = messageType;
        Text = text;

		ExpiryTime = m_pCubedMessages[0].ExpiryTime;
		foreach (var message in m_pCubedMessages)
		{
			if (message.ExpiryTime > ExpiryTime)
			{
				ExpiryTime = message.ExpiryTime;
			}
		}
		ExpiryTime = ExpiryTime / 1000;
		m_hasExpiry = true;

        // Fixing the version at the current value lets the group pass both version checks in
        // Validate.
        Version = InboxManager.CurrentMessageVersion;
    }

	/// <summary>
	/// Marks every grouped message read through the messaging service; the callback runs once per
	/// message, each time with that message's result.
	/// </summary>
	public override void MarkPCubedRead(Action<bool> onMessageRead = null)
	{
        MessagingService messageService = CoreObjectManager.ServiceManager.GetService<MessagingService>();
        foreach (var message in m_pCubedMessages)
        {
            messageService.MarkMessageRead(message, delegate (bool success, int guid)
            {                
                if (onMessageRead != null)
                {
                    onMessageRead(success);
                }
            });
        }
    }
}


///////////////////////////////////////
/// Message Type Helpers
///////////////////////////////////////
namespace Inbox
{
	public static class GameMessageTypeExt {
		
		/// <summary>
		/// These five types share the sale and event handling in the constructor: translated text,
		/// a configurable button, and persistence until expiry.
		/// </summary>
		public static bool IsLTEMessage ( this GameMessageType gmt )
		{
			return ( gmt == GameMessageType.IAPSale || 
					gmt == GameMessageType.CardSale || 
					gmt == GameMessageType.LTCardOffer || 
					gmt == GameMessageType.EventAnnouncement ||
					gmt == GameMessageType.EventPreview);
		}
	} 
}
