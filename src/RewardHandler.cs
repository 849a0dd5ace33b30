/*
 * Turns reward sources into GameReward lists, checks them and credits them to the player profile.
 * Customer-support effects are built directly from an effect type and its values. Leaderboard
 * rewards are either claimed through the reward service or, for test messages, taken from the
 * RewardInfo attached to the message; both paths end in Validate and AddRewards. Reward payloads
 * are JSON dictionaries whose string fields and card count ParseRewardData turns into a
 * RewardInfo. AddRewards saves the profile, then waits for the private state sync before firing
 * card-update events and the reveal animation.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using Profile;
using MelriLor.PCubed.Services;
using MelriLor.Core;
using System;
using MelriLor.PCubed;
using Debug = UnityEngine.Debug;


public class RewardHandler : PersistentObjectComponent<RewardHandler> 
{
	//Data keys
	const string DataRewardsRandomCards = "RandomCards";
	/// <summary>
	/// Keys of a reward payload dictionary read by ParseRewardData; each value is a comma-separated
	/// string except CardAmount, which is read as a long.
	/// </summary>
	const string DataRewardsCurrency = "Currency";
	const string DataRewardsAttackCards = "AttackCards";
	const string DataRewardsDefenseCards = "DefenseCards";
	const string DataRewardsNumberOfCards = "CardAmount";
	const string DataRewardsEnergy = "Energy";
	const string DataRewardsTokens = "Tokens";
	const string DataRewardsRandomBronze = "RandomBronze";
	const string DataRewardsRandomSilver = "RandomSilver";
	const string DataRewardsRandomGold = "RandomGold";
	const string DataRewardsRandomDiamond = "RandomDiamond";

    const string DataRewardsPremiumCurrency = "PremiumCurrency";

    const string DataRewardContent = "RewardContent";

    /// <summary>
    /// Keys read straight from a GameMessage's Data by ParseRank and ParseTier.
    /// </summary>
    const string DataRank = "Rank";
    const string DataTier = "Tier";
    
    const string DataRewards = "rewards";
    /// <summary>
    /// GameMessageToRewardInfo walks the RewardContent entries; each has an items list, and each
    /// item holds a JSON string under data.
    /// </summary>
    const string DataItems = "items";
    const string DataData = "data";

    const string DataMinRank = "min_rank";
    const string DataMaxRank = "max_rank";
    
    //Class variables
    MelriLor.PCubed.Services.RewardService m_rewardService;

    /// <summary>
    /// Replaced by the very list passed to each AddRewards call, not a copy of it.
    /// </summary>
    public List<GameReward> LastGameRewards { get; private set; }

    /// <summary>
    /// Non-null while a reward claim is pending; ClaimLeaderboardRewards drops calls until
    /// OnRewardClaimed clears it.
    /// </summary>
    private AsyncPCubedOperation< RewardService.RewardClaimedData > pcubedOperation;

    private void Awake()
    {
        LastGameRewards = new List<GameReward>();
        pcubedOperation = null;
    }

    void Start()
    {
        // The reward service is only set here, so ClaimLeaderboardRewards relies on Start having
        // run.
        m_rewardService = CoreObjectManager.ServiceManager.GetService< RewardService >();
    }

    /// <summary>
    /// Marks the message read first and grants rewards only when that succeeds; on failure it shows
    /// the online-required error. effectInt is the amount for currency effects and the card count
    /// for random rarity effects, while effectString carries comma-separated card IDs for card
    /// effects. The input shield is disabled on both paths.
    /// </summary>
    public void ClaimCustomerSupport( CustomerSupportEffect effect, int effectInt, string effectString, GameMessage gameMessage )
    {
        gameMessage.FlagMessageAsRead( false, delegate( bool success )
        {
            if( !success )
            {
                InputShield.DisableInputShield();
                PopupHandler.ShowErrorMessage( ErrorType.OnlineRequired );
                return;
            }

            //Random attack and defense cards
            bool gainAttackCard = ( UnityEngine.Random.Range( 0.0f, 1.0f ) <= CardStore.ChanceForAttackCard );

            List< GameReward > rewards = new List<GameReward>();

            switch( effect )
            {
                case CustomerSupportEffect.AttackCards:
                    rewards.AddRange( ParseCardReward( RewardType.AttackCard, effectString ) );
                    break;
                case CustomerSupportEffect.DefenseCards:
                    rewards.AddRange( ParseCardReward( RewardType.DefenseCard, effectString ) );
                    break;
                case CustomerSupportEffect.Energy:
                    rewards.Add( new GameReward( RewardType.Energy, effectInt ) );
                    break;
                case CustomerSupportEffect.Tokens:
                    rewards.Add(new GameReward(RewardType.Tokens, effectInt));
                    break;
                case CustomerSupportEffect.PremiumCurrency:
                    rewards.Add(new GameReward(RewardType.PremiumCurrency, effectInt));
                    break;
                case CustomerSupportEffect.RandomBronze:
                    for( int i = 0; i < effectInt; i++ )
                    {
                        rewards.Add( new GameReward( gainAttackCard, CardRarity.Bronze ) );
                        gainAttackCard = !gainAttackCard;
                    }
                    break;
                case CustomerSupportEffect.RandomSilver:
                    for (int i = 0; i < effectInt; i++ )
                    {
                        rewards.Add( new GameReward( gainAttackCard, CardRarity.Silver ) );
                        gainAttackCard = !gainAttackCard;
                    }
                    break;
                case CustomerSupportEffect.RandomGold:
                    for (int i = 0; i < effectInt; i++ )
                    {
                        rewards.Add( new GameReward( gainAttackCard, CardRarity.Gold ) );
                        gainAttackCard = !gainAttackCard;
                    }
                    break;
                case CustomerSupportEffect.RandomDiamond:
                    for (int i = 0; i < effectInt; i++ )
                    {
                        rewards.Add( new GameReward( gainAttackCard, CardRarity.Diamond ) );
                        gainAttackCard = !gainAttackCard;
                    }
                    break;
                default:
                    break;
            }

            // An empty list, from an unknown effect or a count of zero, grants nothing and shows
            // no error.
            if( rewards.Count > 0 )
            {
                if (Validate(rewards))
                    AddRewards(rewards);
                else
                    PopupHandler.ShowErrorMessage(ErrorType.InvalidRewardData);
            }

            InputShield.DisableInputShield();

        } );
    }

    /// <summary>
    /// Each comma-separated entry becomes one card reward. An entry that fails int.TryParse leaves
    /// nextValue at 0, so "3,x" yields cards 3 and 0. IDs are only range-checked later, by
    /// Validate.
    /// </summary>
    private List< GameReward > ParseCardReward( RewardType type, string rewardsText )
    {
        List< GameReward > rewards = new List<GameReward>();

        string[] cardsIn = rewardsText.Split( new[]{ ',' } );
        foreach( var cardStr in cardsIn )
        {
            int nextValue = 0;
            int.TryParse( cardStr, out nextValue );
            rewards.Add( new GameReward( type == RewardType.AttackCard ? true : false, nextValue ) );
        }

        return rewards;
    }

    /// <summary>
    /// Test messages skip the service and go straight to OnRewardClaimed with a null status and
    /// reward. Real ones send the claim and get the outcome in the callback.
    /// </summary>
    public void ClaimLeaderboardRewards( RewardInfo rewardInfo, string rewardsGUID, GameMessage gameMessage )
    {
        if (pcubedOperation == null)
        {
            PopupHandler.ShowLoadingPopup("ID_CONNECTION_PROGRESS");

            if (gameMessage.IsTestMessage)
            {
                PopupHandler.ShowLoadingPopup("ID_CONNECTION_PROGRESS");
                OnRewardClaimed( null, rewardInfo, null, gameMessage );
            }
            else
            {
                pcubedOperation = m_rewardService.ClaimReward(rewardsGUID, (RequestStatus status, Reward reward) =>
                {
                    OnRewardClaimed(status, rewardInfo, reward, gameMessage);
                });
            }
        }
    }

    /// <summary>
    /// For real messages, a status other than NoError shows the error and stops before anything is
    /// granted. Each claimed item's data is a JSON string parsed into a RewardInfo and expanded
    /// into rewards. One invalid item aborts the whole claim, so nothing is granted and the message
    /// is not flagged read. Test messages use the RewardInfo in TestData instead.
    /// </summary>
    private void OnRewardClaimed( RequestStatus status, RewardInfo rewardInfo, Reward reward, GameMessage message )
    {
        //This method can be called due to the Inbox being closed or a reward coming in with a reward message
        InputShield.DisableInputShield();

        PopupHandler.HideLoadingPopup();
        pcubedOperation = null;

        if( !message.IsTestMessage && status.PCubedError != PCubedError.NoError )
        {
            PopupHandler.ShowErrorMessage( status.PCubedError);
            return;
        }

        List< GameReward > rewards = new List<GameReward>();

        //Reward Message needs to call ClaimReward to gain access to the Data dictionary
        if( !message.IsTestMessage )
        {
            // The rewards of every item are collected into the rewards list.
            foreach( var rewardData in reward.Items )
            {
                // Data that is not a dictionary, or that holds no game rewards, gives a null
                // RewardInfo; GenerateRewardsFromPack then returns null, which is treated as
                // invalid.
                RewardInfo newRewardInfo = ParseRewardData( MelriLor.Core.JSON.Deserialise( rewardData.Data ) as IDictionary< string, object > );

                List< GameReward > itemRewards = GenerateRewardsFromPack( newRewardInfo );

                if( itemRewards == null )
                {
                    PopupHandler.ShowErrorMessage( ErrorType.InvalidRewardData );
                    return;
                }

                rewards.AddRange( itemRewards );
            }
        }
        else //This is the result of opening the leaderboard rewards
        {
            rewards = GenerateRewardsFromPack( message.TestData as RewardInfo );

            if( rewards == null )
            {
                PopupHandler.ShowErrorMessage( ErrorType.InvalidRewardData );
                return;
            }
        }

        // A top-tier claim bumps the profile's count and queues a local bragging message before
        // the rewards are added.
        if (rewardInfo != null && rewardInfo.Tier == RewardInfo.TopTier)
           {
                PlayerProfile.PCubed.TopTierCount++;
                InboxManager.Instance.CreateLocalUserMessage(Inbox.GameMessageType.TopTierBragging, Guid.NewGuid().ToString());
           }

        AddRewards( rewards );
        if (message != null)
        {
            message.FlagMessageAsRead(true);
        }
    }

    /// <summary>
    /// Returns null if the pack is missing or either of its lists fails Validate. Otherwise it
    /// returns one new list with the gacha cards first, then the game rewards.
    /// </summary>
    private List< GameReward > GenerateRewardsFromPack( RewardInfo rewardPack )
    {
        List< GameReward > rewards = new List<GameReward>();

        if (rewardPack == null || !Validate(rewardPack.GameRewards) || !Validate(rewardPack.GachaRewards))
        {
            return null;
        }
        else
        {
            rewards.AddRange(rewardPack.GachaRewards);
            rewards.AddRange(rewardPack.GameRewards);
        }

        return rewards;
    }

    /// <summary>
    /// Rejects the whole list at the first reward with a negative Energy, PremiumCurrency or Tokens
    /// amount, or with a card ID outside 0 to Count-1 of the current attack or defense table. An
    /// empty list passes. For rewards built from a card ID, passing also means GameReward.Card is
    /// non-null, since InitialiseCard uses the same range; AddRewards relies on that when it reads
    /// Rarity.
    /// </summary>
    private bool Validate(List<GameReward> rewards)
    {
        foreach (GameReward rw in rewards)
        {
            //Energy check
            if (rw.Type == RewardType.Energy && rw.Amount < 0)
            {
                return false;
            }

            //Reward Currency check
            if (rw.Type == RewardType.PremiumCurrency && rw.Amount < 0)
            {
                return false;
            }

            //Tokens check
            if (rw.Type == RewardType.Tokens && rw.Amount < 0)
            {
                return false;
            }

            //ATTACK card check
            if (rw.Type == RewardType.AttackCard)
            {
                if (rw.CardID < 0) return false;
                AttackCardData attackCardData = Database.Instance.GetData<AttackCardData>();
                if (rw.CardID >= attackCardData.Count)
                    return false;
            }

            //DEFENSE card check
            if (rw.Type == RewardType.DefenseCard)
            {
                if (rw.CardID < 0) return false;
                DefenseCardData defenseCardData = Database.Instance.GetData<DefenseCardData>();
                if (rw.CardID >= defenseCardData.Count)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Credits each reward to the profile, records the list as LastGameRewards and saves. Card
    /// rewards go into the inventory and are flagged new, and diamond cards bump the session count.
    /// reward.Card must be non-null for card rewards, so the callers here validate first.
    /// </summary>
    public void AddRewards( List< GameReward > rewards )
    {
        bool gainedAttackCards = false;
        bool gainedDefenseCards = false;

        foreach (GameReward reward in rewards)
        {
            if (reward.Type == RewardType.Energy)
            {
                PlayerProfile.Energy.Increase(reward.Amount);
            }
            else if (reward.Type == RewardType.PremiumCurrency)
            {
                PlayerProfile.Currency.Increase(reward.Amount);
            }
            else if (reward.Type == RewardType.Tokens)
            {
                PlayerProfile.Tokens.Increase(reward.Amount);
            }
            else if (reward.Type == RewardType.AttackCard)
            {
                PlayerProfile.AttackCards.Inventory.AddCard(reward.CardID);
                PlayerProfile.AttackCards.NewCards.FlagCardNew(reward.CardID);

                if (reward.Card.Rarity == CardRarity.Diamond)
                {
                    PlayerProfile.Session.AcumulatedDiamondCount ++;
                }

                Debug.Log("Gained Attack Card: " + reward.CardID);
                gainedAttackCards = true;
            }
            else if (reward.Type == RewardType.DefenseCard)
            {
                PlayerProfile.DefenseCards.Inventory.AddCard(reward.CardID);
                PlayerProfile.DefenseCards.NewCards.FlagCardNew(reward.CardID);

                if (reward.Card.Rarity == CardRarity.Diamond)
                {
                    PlayerProfile.Session.AcumulatedDiamondCount ++;
                }

                Debug.Log("Gained Defense Card: " + reward.CardID);
                gainedDefenseCards = true;
            }
        }

        LastGameRewards = rewards;
        PlayerProfile.Save();
        // The callback is registered before the sync is started below. If the sync resolved a
        // conflict by loading server state, no update events or animation fire.
        PersistentObjectComponent<MCTPCubedManager>.Instance.FireWhenPrivateStateSynchronized(
            delegate(bool conflictLoadedServer)
            {
                if (!conflictLoadedServer)
                {
                    if( gainedAttackCards )
                    {
                        PlayerProfile.AttackCards.InvokeCardsUpdated();
                    }

                    if( gainedDefenseCards )
                    {
                        PlayerProfile.DefenseCards.InvokeCardsUpdated();
                    }
                    
                    //Show only if we actually won something
                    if (gainedAttackCards || gainedDefenseCards)
                    {
                        CardRevealAnimationController.Show(rewards);
                    }
                    else //Update currency event if we dont gain anything
                    {
                        // Invoke finds UpdateCurrencies by its name string, so renaming that
                        // method stops these refreshes. When cards were won, no currency events
                        // are raised here.
                        Invoke("UpdateCurrencies", 0.5f);
                    }
                }
            });

        PersistentObjectComponent<MCTPCubedManager>.Instance.SynchronisePrivateUserState();
    }

    private void UpdateCurrencies()
    {
        PlayerProfile.Currency.CurrencyChanged();
        PlayerProfile.Tokens.CurrencyChanged();
        PlayerProfile.Energy.EnergyChanged();
    }

    private long ParseRank(GameMessage rewardMessage)
    {
        long returnableLong;
        Helpers.TryGetTypedValue( rewardMessage.Data, DataRank, out returnableLong );
        return returnableLong;
    }

    /// <summary>
    /// Tier is stored as a string; Convert.ToInt32 turns a null string into 0 and throws on
    /// non-numeric text.
    /// </summary>
    private int ParseTier(GameMessage rewardMessage)
    {
        string tierStr;
        Helpers.TryGetTypedValue(rewardMessage.Data, DataTier, out tierStr);
        return Convert.ToInt32(tierStr);
    }
	
	/// <summary>
	/// Merges every item of every RewardContent entry into one RewardInfo. Reward lists are
	/// appended, chance-card counts are summed, and each ChanceOf flag ends true if any item set
	/// it. Items whose data parses to null are skipped. With no RewardContent the result has empty
	/// lists.
	/// </summary>
	public RewardInfo GameMessageToRewardInfo( GameMessage rewardMessage )
    {
        RewardInfo rewardInfo = new RewardInfo();
        rewardInfo.GameRewards = new List< GameReward >();
        rewardInfo.GachaRewards = new List< GameReward >();

        List<object> rewardsData;
        if( Helpers.TryGetTypedValue<List<object>>(rewardMessage.Data, DataRewardContent, out rewardsData) )
        {
            foreach( var rewardContent in rewardsData )
            {
                Dictionary< string, object > dict = rewardContent as Dictionary< string, object >;
                List< object > rewardsList;
                Helpers.TryGetTypedValue< List < object > >( dict, DataItems, out rewardsList );

                foreach( var item in rewardsList )
                {
                    Dictionary< string, object > packData = item as Dictionary< string, object >;
                    string data;
                    Helpers.TryGetTypedValue< string >( packData, DataData, out data );

                    RewardInfo newRewardInfo = ParseRewardData( JSON.Deserialise( data ) as IDictionary< string, object > );

                    if( newRewardInfo == null )
                        continue;
                    rewardInfo.GameRewards.AddRange( newRewardInfo.GameRewards );
                    rewardInfo.GachaRewards.AddRange( newRewardInfo.GachaRewards );
                    rewardInfo.NumberOfChanceCards += newRewardInfo.NumberOfChanceCards;

                    if( !rewardInfo.ChanceOfBronze )
                        rewardInfo.ChanceOfBronze = newRewardInfo.ChanceOfBronze;
                    if( !rewardInfo.ChanceOfSilver )
                        rewardInfo.ChanceOfSilver = newRewardInfo.ChanceOfSilver;
                    if( !rewardInfo.ChanceOfGold )
                        rewardInfo.ChanceOfGold = newRewardInfo.ChanceOfGold;
                    if( !rewardInfo.ChanceOfDiamond )
                        rewardInfo.ChanceOfDiamond = newRewardInfo.ChanceOfDiamond;
                }
            }
        }

        return rewardInfo;
    }
	
    public RewardInfo ParseRewardInfo( GameMessage rewardMessage )
    {
        //RewardInfo being the real underlying new rewardsystem whilst GameReward is the reward structure for producing rewards used in the reveal animation
        RewardInfo rewardInfo = GameMessageToRewardInfo(rewardMessage);

        // Rank and Tier come from the message's own Data, not from the reward content.
        rewardInfo.Rank = ParseRank(rewardMessage);
        rewardInfo.Tier = ParseTier(rewardMessage);

        return rewardInfo;
    }

    /// <summary>
    /// Each field is optional, and an absent or empty one adds nothing. Returns null for a null
    /// dictionary, and also when no currency or fixed card reward was found, even if random cards
    /// were drawn.
    /// </summary>
    public RewardInfo ParseRewardData( IDictionary< string, object > rewardsDict )
    {
        if( rewardsDict == null ) return null;

        // Weights are indexed by the rarity's integer value; rarities never listed keep weight 0.
        float[] gachaChances = new float[4];
        
        RewardInfo rewardInfo = new RewardInfo();
        rewardInfo.GameRewards = new List< GameReward >();
        rewardInfo.GachaRewards = new List< GameReward >();
        
        //Parse random cards
        string randomCards;
        if( Helpers.TryGetTypedValue<string>( rewardsDict, DataRewardsRandomCards, out randomCards ) )
        {
            if(!string.IsNullOrEmpty( randomCards ))
            {
                // Example: "b:0.6, g: 0.1" loses its spaces and splits into "b:0.6" and "g:0.1".
                // That sets ChanceOfBronze and ChanceOfGold and stores 0.6 and 0.1 as the Bronze
                // and Gold weights.
                var randomCardSplit = randomCards.Replace(" ", string.Empty).Split(new[] { ',' });

                //Split randomlist further
                foreach( var rcDataPair in randomCardSplit )
                {
                    var rcDataPairSplit = rcDataPair.Split(new[] { ':' });

                    if( !string.IsNullOrEmpty( rcDataPairSplit[ 0 ] ) && !string.IsNullOrEmpty( rcDataPairSplit[ 1 ] ) )
                    {
                        float gachaChance = Convert.ToSingle( rcDataPairSplit[ 1 ] );

                        CardRarity rarity = CardRarity.Bronze;
                        switch( rcDataPairSplit[ 0 ].ToLower() )
                        {
                            case "b":
                                rarity = CardRarity.Bronze;
                                rewardInfo.ChanceOfBronze = IsChanceOf(gachaChance);
                                break;
                            case "s":
                                rarity = CardRarity.Silver;
                                rewardInfo.ChanceOfSilver = IsChanceOf(gachaChance);
                                break;
                            case "g":
                                rarity = CardRarity.Gold;
                                rewardInfo.ChanceOfGold = IsChanceOf(gachaChance);
                                break;
                            case "d":
                                rarity = CardRarity.Diamond;
                                rewardInfo.ChanceOfDiamond = IsChanceOf(gachaChance);
                                break;
                            // Inside the foreach, continue skips to the next pair, so an unknown
                            // letter stores no weight.
                            default:
                                continue;
                        }

                        //Weighted array of rarity chances
                        gachaChances[(int)rarity] = gachaChance;
                    }
                }
            }
        }

        //Parse currencies
        string currencies;
        if( Helpers.TryGetTypedValue< string >( rewardsDict, DataRewardsCurrency, out currencies ) )
        {
            if( !string.IsNullOrEmpty( currencies ) )
            {
                // Example: "e:5,t:20" adds Energy 5 and Tokens 20 as game rewards; letters other
                // than e, t or p are skipped.
                var currenciesSplit = currencies.Replace(" ", string.Empty).Split(new[] { ',' });

                foreach( var cDataPair in currenciesSplit )
                {
                    var cDataPairSplit = cDataPair.Split(new[] { ':' });

                    if( !string.IsNullOrEmpty( cDataPairSplit[ 0 ] ) && !string.IsNullOrEmpty( cDataPairSplit[ 1 ] ) )
                    {
                        RewardType rewardType = RewardType.Tokens;
                        switch( cDataPairSplit[ 0 ].ToLower() )
                        {
                            case "e":
                                rewardType = RewardType.Energy;
                                break;
                            case "t":
                                rewardType = RewardType.Tokens;
                                break;
                            case "p":
                                rewardType = RewardType.PremiumCurrency;
                                break;
                            default:
                                continue;
                        }

                        int number = Convert.ToInt32( cDataPairSplit[ 1 ] );
                        rewardInfo.GameRewards.Add( new GameReward( rewardType, number ) );
                    }
                }
            }
        }

        //Parse attack cards
        string attackCardsStr;
        if( Helpers.TryGetTypedValue<string>( rewardsDict, DataRewardsAttackCards, out attackCardsStr ) )
        {
            if( attackCardsStr != string.Empty )
            {
                var attackCardsDataSplit = attackCardsStr.Split( new[]{ ',' } );
                foreach( var attackCardStr in attackCardsDataSplit )
                {
                    // int.Parse throws on a non-numeric entry, where ParseCardReward would fall
                    // back to 0.
                    int attackCardData = int.Parse( attackCardStr );
                    rewardInfo.GameRewards.Add( new GameReward( true, attackCardData ) );
                }
            }
        }

        //Parse defense cards
        string defenseCardsStr;
        if( Helpers.TryGetTypedValue<string>( rewardsDict, DataRewardsDefenseCards, out defenseCardsStr ) )
        {
            if( defenseCardsStr != string.Empty )
            {
                var defenseCardsDataSplit = defenseCardsStr.Split( new[]{ ',' } );
                foreach( var defenseCardStr in defenseCardsDataSplit )
                {
                    int defenseCardData = int.Parse( defenseCardStr );
                    rewardInfo.GameRewards.Add( new GameReward( false, defenseCardData ) );
                }
            }
        }
        
        //Parse number of cards
        long amount;
        // CardAmount is a number, not a string. It sets how many random cards CalculateGachaCards
        // draws from the weights gathered above, so the random-card field must be parsed before
        // this.
        if( Helpers.TryGetTypedValue< long >( rewardsDict, DataRewardsNumberOfCards, out amount ) )
        {
            int numberOfCards = Convert.ToInt32( amount );

            rewardInfo.NumberOfChanceCards = numberOfCards;

            rewardInfo.GachaRewards.AddRange( CalculateGachaCards( numberOfCards, gachaChances ) );
        }

        if( rewardInfo.GameRewards.Count == 0 ) return null;

        return rewardInfo;
    }

    /// <summary>
    /// True only for a positive weight, so "s:0" leaves ChanceOfSilver false while still storing a
    /// zero weight.
    /// </summary>
    private bool IsChanceOf(float gachaChance)
    {
        if (gachaChance > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Draws each card's rarity from the weights, then alternates attack and defense from a random
    /// start, as ClaimCustomerSupport does. For example, with weights only for Bronze and Gold and
    /// numberOfCards 2, each draw yields Bronze or Gold, and the two cards are one attack and one
    /// defense.
    /// </summary>
    private List< GameReward > CalculateGachaCards( int numberOfCards, float[] weights )
    {
        bool gainAttackCard = ( UnityEngine.Random.Range( 0.0f, 1.0f ) <= CardStore.ChanceForAttackCard );

        List< GameReward > rewards = new List<GameReward>();

        for( int cardIndex = 0; cardIndex < numberOfCards; cardIndex++ )
        {
            int cardRarity = RandomUtility.WeightedRandom( weights );
            rewards.Add( new GameReward( gainAttackCard, (CardRarity)cardRarity ) );
            gainAttackCard = !gainAttackCard;
        }

        return rewards;
    }
}
