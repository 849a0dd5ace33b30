/*
 * Asset of tunable defaults for leagues, boosts, energy, session pacing, experience, gacha prices
 * and defence-deck AI. The shown profile code reads it through RemoteConfigManager's ConfigGame:
 * ProfileSession takes the upsell intervals, the video-ad reset time and DisableAdsOnPurchase from
 * here.
 */
using UnityEngine;

public class RemoteConfigGame : ScriptableObject
{
    [Header("Leagues")]
    public League[] Leagues;

    [Header("User State")]
    public int PublicUserStateVersion = 2;

    [Header("Interaction Multipliers")]
    public ObfuscatedFloat BoostMin = 0.8f;
    
    public ObfuscatedFloat BoostMax = 1.2f;
    
    public ObfuscatedFloat BoostPerfect = 1.2f;

    public ObfuscatedInt MaxMegazonePoints = 1000;
    
    public ObfuscatedFloat MegazoneBoostMin = 0.9f;
    
    public ObfuscatedFloat MegazoneBoostMax = 1.1f;
    
    public ObfuscatedFloat MegazoneBoostPerfect = 1.25f;

    [Header("Player Energy")]
    public ObfuscatedInt Energy_BaseMaxEnergy = 100;
    
    public ObfuscatedInt Energy_IncreaseMaxEnergyPerMonster = 10;
    
    public ObfuscatedInt Energy_BaseRefillTime = 60; // In_Seconds
    
    public ObfuscatedInt Energy_DecreaseRefillTimePerMonster = 2; // In_Seconds

    public ObfuscatedInt Energy_StoreAmountGained = 100;
    
    public ObfuscatedInt Energy_StorePCCost = 500;

    public ObfuscatedInt Energy_Cost_Single_Battle = 20;

    public ObfuscatedInt Energy_Friend_Request = 20;

    /// <summary>
    /// Evaluates to 86400 / 3 = 28800 seconds, which is eight hours between requests.
    /// </summary>
    public ObfuscatedInt Energy_Friend_Request_Time_Limit = (60 * 60 * 24) / 3; // 3 Friend requests per day.

    public ObfuscatedInt Energy_Token_Reward_Amount = 400;

    public ObfuscatedInt Energy_LowAmount = 50;

    public ObfuscatedInt Energy_MaxAllowed = 500;

    public string Energy_NotificationTitle = "ID_ENERGY_NOTIFICATION_TITLE";

    public string Energy_NotificationMessage = "ID_ENERGY_NOTIFICATION_MESSAGE";

    [Header("Player Session")]
    public short Games_PerFacebookUpSell = 4;

    /// <summary>
    /// First rate-game interval, used until the prompt has been seen once; after that,
    /// Games_PerRateGameUpSell applies. Both values are divisors and must be nonzero.
    /// </summary>
    public short Games_RateGameFirstShown = 5;

    public short Games_PerRateGameUpSell = 12;

    /// <summary>
    /// 24 * 60 * 60 = 86400 seconds. ProfileSession compares it with the time elapsed since the
    /// last reset, so it must use the same unit as that clock.
    /// </summary>
    public ObfuscatedInt TimeBetweenVideoAdViewResets = 24 * 60 * 60; // In_Seconds

    public ObfuscatedInt VideoAdViewLimit = 10; // Amount

    /// <summary>
    /// A float, unlike the other session values, so fractional seconds are allowed.
    /// </summary>
    public ObfuscatedFloat PlayTimeBetweenInterstitialAds = 360; // In_Seconds

    /// <summary>
    /// Read by CheckForPurchases: when true, any recorded purchase turns ads off.
    /// </summary>
    public ObfuscatedBool DisableAdsOnPurchase = true;

    [Header("Exp Gain and Leveling Parameters")]
    public ObfuscatedInt Exp_MonsterBattleWin = 140;

    public ObfuscatedInt Exp_MonsterBattleLoss = 60;

    public ObfuscatedInt Exp_Perfects = 5;
    
    public ObfuscatedInt Exp_TurnLimit = 24;
    
    public ObfuscatedInt Exp_TurnsUnderLimit = 0;
    
    public ObfuscatedFloat Exp_ModPerLevelDifference = 0.05f;
    
    public ObfuscatedFloat Exp_MonsterLevelRequirementGain = 1.6312f;
    
    public ObfuscatedFloat Exp_CityLevelRequirementGain = 1.7027f;
    
    public ObfuscatedInt Exp_MonsterExpMultiplier = 195;
    
    public ObfuscatedInt Exp_CityExpMultiplier = 220;

    public ObfuscatedInt Exp_CityDefenseWin = 400;

    public ObfuscatedInt Exp_CityDefenseLoss = 80;

    // City/Monster level difference and points spent on upgrades along the way.
    public ObfuscatedInt Exp_MonsterStatCap = 19;

    public ObfuscatedInt Exp_CityStatCap = 25;

    public ObfuscatedInt Exp_LevelCap = 100;

    public ObfuscatedInt Exp_BronzeCardGain = 100;

    public ObfuscatedInt Exp_SilverCardGain = 250;

    public ObfuscatedInt Exp_GoldCardGain = 500;

    public ObfuscatedInt Exp_DiamondCardGain = 1000;

    public ObfuscatedFloat Exp_BronzeCardBoost = 3f;

    public ObfuscatedFloat Exp_SilverCardBoost = 3f;

    public ObfuscatedFloat Exp_GoldCardBoost = 3f;

    public ObfuscatedFloat Exp_DiamondCardBoost = 3f;

    [Header("Token and PC Gain")]
    public ObfuscatedInt Token_ForLoss = 20;

    public ObfuscatedInt PC_ForMilestone = 50;

    [Header("Gacha")]
    public ObfuscatedFloat Gacha_ChanceForCardStoreAttackCard = 0.5f;

    public ObfuscatedInt Gacha_BasicCardTokens = 400;

    public ObfuscatedInt Gacha_BasicPackTokens = 2000;

    public ObfuscatedInt Gacha_PremiumCardPC = 250;

    public ObfuscatedInt Gacha_PremiumPackPC = 2500;

    public ObfuscatedInt Gacha_PremiumCardSalePC = 100;

    public ObfuscatedInt Gacha_PremiumPackSalePC = 1500;

    public ObfuscatedInt Gacha_CityMonsterPackPC = 1000;

    [Header("Rewards")]
    public ObfuscatedInt Video_PremiumCurrencyReward = 5;

    [Header("Monster Unlocks")]
    public ObfuscatedInt Monster_SecondMonsterCost = 4000;

    [Header("Costs")]
    public ObfuscatedInt Costs_RefreshOpponents = 5;

    [Header("Defense Deck AI")]
	[Range(0.0f, 1.0f)]
	public float AIBaseRandomChance = 0.9f;
	
	[Range(0.0f, 1.0f)]
	public float AIMaxRandomChance = 0.1f;
	
	public ObfuscatedInt AIMaxLevel = 75;
	
	public ObfuscatedInt AIBaseLevel = 1;

    public int AISwitcherooDamageThreshold = 100;

    /// <summary>
    /// Starts as an empty array rather than null, so it can be iterated without a null check.
    /// </summary>
    public AIConfiguration[] AIConfigurations = new AIConfiguration[0];
}
