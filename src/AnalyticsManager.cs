/*
 * Turns game actions into named analytics events: each static handler builds an event whose name
 * encodes the action, adds fields, and sends it at once. Most handlers append the shared player
 * stats (level, strength, NUF step, games played) and often the currency balances, all read from
 * Profile.PlayerProfile at the moment of the call. Store visits are tracked through per-instance
 * counters and flags on the singleton. Each store's Enter handler resets them, purchase and video
 * handlers set them, and its Exit handler reports them and resets them again. The handlers
 * therefore assume Profile and the singleton Instance are already available.
 */
using UnityEngine;
using System.Collections;
using MelriLor.Analytics;
using Data;

public class AnalyticsManager : PersistentObjectComponent<AnalyticsManager> {
	
	/// <summary>
	/// Number of IAP purchases since the last IAP store enter or exit; it picks the WithPurchase or
	/// NoPurchase exit event name and is reported as numPurchases.
	/// </summary>
	private int m_numIAPPurchases;
	/// <summary>
	/// Counts both card pack and daily card purchases since the last card store enter or exit, and
	/// feeds the card store exit event the same way.
	/// </summary>
	private int m_numCardPackPurchases;
	/// <summary>
	/// A flag rather than a count, so any number of energy purchases during one energy store visit
	/// reports the same WithPurchase exit.
	/// </summary>
	private bool m_energyPurchased;
	private bool m_energyRequested;
	/// <summary>
	/// Shared by the IAP store and the card store: both Enter and both Exit handlers reset it, and
	/// OnWatchVideo sets it whatever scene it is called from.
	/// </summary>
	private bool m_videoWatched;
	
	/// <summary>
	/// Resumes the analytics session when the persistent component starts, before any handler sends
	/// an event.
	/// </summary>
	private void Start() {
		Analytics.ResumeSession();
	}
	
	// Global Stuff -----------------------------------------------------------
	
	public static void AddCommonStatsToEvent(AnalyticEvent ae) {
		ae.AddInt("l", Profile.PlayerProfile.Level.Level);
		ae.AddInt("playerStrength", Profile.PlayerProfile.Level.Health);
        ae.AddInt("playerNUF", (int)Profile.PlayerProfile.NUF.CurrentStep);
		ae.AddInt("totalGamesPlayed", Profile.PlayerProfile.Session.TotalGamesPlayed);
		ae.AddInt("gamesThisSession", Profile.PlayerProfile.Session.GamesThisSession);
	}
	
	/// <summary>
	/// Adds current energy, tokens and premium balances; callers that run after a purchase report
	/// balances that already include it.
	/// </summary>
	public static void AddCurrencyStatsToEvent(AnalyticEvent ae) {
		ae.AddInt("playerEnergy", Profile.PlayerProfile.Energy.Current);
		ae.AddInt("playerTokens", Profile.PlayerProfile.Tokens.Current);
		ae.AddInt("playerPremium", Profile.PlayerProfile.Currency.Current);
	}
		
	/// <summary>
	/// The card ID goes under the key "v", and element, rarity and both skill types are sent as
	/// their enum names. Every card passed in needs a PlaySkill and a HandSkill, because their Type
	/// is read unconditionally.
	/// </summary>
	private static void AddCardDetailsToEvent(AnalyticEvent ae, Card card) {
		ae.AddInt("v", card.CardID);
		ae.AddString("name", card.Name);
		ae.AddString("element", card.Element.ToString());
		ae.AddString("rarity", card.Rarity.ToString());
		ae.AddInt("damage", card.Damage);
		ae.AddString("playSkill", card.PlaySkill.Type.ToString());
		ae.AddString("handSkill", card.HandSkill.Type.ToString());
	}

	// Decks ------------------------------------------------------------
	
	public static void OnCardUnequipped(AttackCard card) {
		AnalyticEvent ae = new AnalyticEvent("Decks/Attack/CardUnequipped");
		AddCardDetailsToEvent(ae, card);
		AddCommonStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnCardEquipped(AttackCard card) {
		AnalyticEvent ae = new AnalyticEvent("Decks/Attack/CardEquipped");
		AddCardDetailsToEvent(ae, card);
		AddCommonStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnCardUnequipped(DefenseCard card) {
		AnalyticEvent ae = new AnalyticEvent("Decks/Defense/CardUnequipped");
		AddCardDetailsToEvent(ae, card);
		AddCommonStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnCardEquipped(DefenseCard card) {
		AnalyticEvent ae = new AnalyticEvent("Decks/Defense/CardEquipped");
		AddCardDetailsToEvent(ae, card);
		AddCommonStatsToEvent(ae);
		ae.Send();
	}
	
	/// <summary>
	/// Both branches send the same common stats; only the event name differs, selected by the deck
	/// side.
	/// </summary>
	public static void OnAutoBuildDeck(bool isAttack) {
		if (isAttack) {
			AnalyticEvent ae = new AnalyticEvent("Decks/Attack/AutoBuild");
			AddCommonStatsToEvent(ae);
			ae.Send();	
		} else {
			AnalyticEvent ae = new AnalyticEvent("Decks/Defense/AutoBuild");
			AddCommonStatsToEvent(ae);
			ae.Send();	
		}
	}
	
	/// <summary>
	/// expGained is recomputed here from the card with ExperienceUtility.ExpForCard rather than
	/// passed in by the caller.
	/// </summary>
	public static void OnFeedCard(DefenseCard card, Profile.ProfileMonster monster) {
		AnalyticEvent ae = new AnalyticEvent("Decks/Defense/CardFeed");
		AddCardDetailsToEvent(ae, card);
		ae.AddInt("feedMonster", monster.MonsterID);
		ae.AddInt("feedMonsterLevel", monster.Level);
		ae.AddInt("expGained", ExperienceUtility.ExpForCard(card));
		AddCommonStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnFeedCard(AttackCard card, Profile.ProfileMonster monster) {
		AnalyticEvent ae = new AnalyticEvent("Decks/Attack/CardFeed");
		AddCardDetailsToEvent(ae, card);
		ae.AddInt("feedMonster", monster.MonsterID);
		ae.AddInt("feedMonsterLevel", monster.Level);
		ae.AddInt("expGained", ExperienceUtility.ExpForCard(card));
		AddCommonStatsToEvent(ae);
		ae.Send();
	}
    
    // NUF --------------------------------------------------------------
    
    public static void OnNUFStageCompleted()
    {
        // The stage comes from the profile at call time, so the name depends on whether the caller
        // advances CurrentStep before or after calling. For example, step 3 gives
        // "NUF/Stage3Complete".
        int stage = (int)Profile.PlayerProfile.NUF.CurrentStep;
        AnalyticEvent ae = new AnalyticEvent("NUF/Stage" + stage + "Complete");
        AddCommonStatsToEvent(ae);
        ae.Send();
    }
    
    public static void OnNUFStageSubStepCompleted(int step)
    {
        // With CurrentStep 3 and step 2 the name is "NUF/Stage3Step2Complete".
        int stage = (int)Profile.PlayerProfile.NUF.CurrentStep;
        AnalyticEvent ae = new AnalyticEvent("NUF/Stage" + stage + "Step" + step + "Complete");
        AddCommonStatsToEvent(ae);
        ae.Send();
    }
    
    public static void OnNUFEventCompleted(Profile.ProfileNUF.NUFEvent nufEvent)
    {
        // The enum value is embedded as an integer, so renumbering NUFEvent changes the event
        // names sent.
        AnalyticEvent ae = new AnalyticEvent("NUF/Event" + (int)nufEvent + "Complete");
        AddCommonStatsToEvent(ae);
        ae.Send();
    }
    
    public static void OnNUFEventSubStepCompleted(Profile.ProfileNUF.NUFEvent nufEvent, int step)
    {
        AnalyticEvent ae = new AnalyticEvent("NUF/Event" + (int)nufEvent + "Step" + step + "Complete");
        AddCommonStatsToEvent(ae);
        ae.Send();
    }

	// UI Stuff ---------------------------------------------------------

	public static void OnIAPStoreEnter(string reason) {
		// Resets the visit counters before sending so that purchases and videos from an earlier
		// visit are not attributed to this one.
		PersistentObjectComponent<AnalyticsManager>.Instance.m_numIAPPurchases = 0;
		PersistentObjectComponent<AnalyticsManager>.Instance.m_videoWatched = false;
		AnalyticEvent ae = new AnalyticEvent("UI/IAPStore/Entered/" + reason);
		AddCommonStatsToEvent(ae);
		AddCurrencyStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnIAPStoreExit() {		
		// The exit name depends on whether at least one IAP completed since entering. For example,
		// two purchases give "UI/IAPStore/Exit/WithPurchase" with numPurchases 2.
		AnalyticEvent ae = new AnalyticEvent(PersistentObjectComponent<AnalyticsManager>.Instance.m_numIAPPurchases > 0 ? "UI/IAPStore/Exit/WithPurchase" : "UI/IAPStore/Exit/NoPurchase");
		ae.AddInt("numPurchases", PersistentObjectComponent<AnalyticsManager>.Instance.m_numIAPPurchases);
		ae.AddInt("videoWatched", PersistentObjectComponent<AnalyticsManager>.Instance.m_videoWatched ? 1 : 0);
		AddCommonStatsToEvent(ae);
		AddCurrencyStatsToEvent(ae);
		ae.Send();
		// Resetting after sending means a second exit with no enter in between reports NoPurchase
		// and 0.
		PersistentObjectComponent<AnalyticsManager>.Instance.m_numIAPPurchases = 0;
		PersistentObjectComponent<AnalyticsManager>.Instance.m_videoWatched = false;
	}
	
	public static void OnEnergyStoreEnter(string reason) {
		PersistentObjectComponent<AnalyticsManager>.Instance.m_energyPurchased = false;
		// Both flags are cleared on entry; they become true only through OnEnergyPurchase and
		// OnEnergyRequested.
		PersistentObjectComponent<AnalyticsManager>.Instance.m_energyRequested = false;
		AnalyticEvent ae = new AnalyticEvent("UI/EnergyStore/Entered/" + reason);
		AddCommonStatsToEvent(ae);
		AddCurrencyStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnEnergyStoreExit() {		
		// energyRequested is reported as 1 or 0 from the flag set by OnEnergyRequested during this
		// visit.
		AnalyticEvent ae = new AnalyticEvent(PersistentObjectComponent<AnalyticsManager>.Instance.m_energyPurchased ? "UI/EnergyStore/Exit/WithPurchase" : "UI/EnergyStore/Exit/NoPurchase");
		ae.AddInt("energyRequested", PersistentObjectComponent<AnalyticsManager>.Instance.m_energyRequested ? 1 : 0);
		AddCommonStatsToEvent(ae);
		AddCurrencyStatsToEvent(ae);
		ae.Send();
		// Cleared after the send, as in the other exit handlers.
		PersistentObjectComponent<AnalyticsManager>.Instance.m_energyPurchased = false;
		PersistentObjectComponent<AnalyticsManager>.Instance.m_energyRequested = false;
	}
	
	public static void OnCardStoreEnter(string reason) {
		// The pack counter and the shared video flag are reset here, so a video watched before
		// entering the card store is not reported at its exit.
		PersistentObjectComponent<AnalyticsManager>.Instance.m_numCardPackPurchases = 0;
		PersistentObjectComponent<AnalyticsManager>.Instance.m_videoWatched = false;
		AnalyticEvent ae = new AnalyticEvent("UI/CardStore/Entered/" + reason);
		AddCommonStatsToEvent(ae);
		AddCurrencyStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnCardStoreExit() {		
		// Card pack and daily card purchases both increment this count, so either kind yields
		// WithPurchase.
		AnalyticEvent ae = new AnalyticEvent(PersistentObjectComponent<AnalyticsManager>.Instance.m_numCardPackPurchases > 0 ? "UI/CardStore/Exit/WithPurchase" : "UI/CardStore/Exit/NoPurchase");
		ae.AddInt("numPurchases", PersistentObjectComponent<AnalyticsManager>.Instance.m_numCardPackPurchases);
		ae.AddInt("videoWatched", PersistentObjectComponent<AnalyticsManager>.Instance.m_videoWatched ? 1 : 0);
		AddCommonStatsToEvent(ae);
		AddCurrencyStatsToEvent(ae);
		ae.Send();
		PersistentObjectComponent<AnalyticsManager>.Instance.m_numCardPackPurchases = 0;
		PersistentObjectComponent<AnalyticsManager>.Instance.m_videoWatched = false;
	}
	
	public static void OnCardPackPurchase(string cardPack, int cardsGained, int tokenCost, int premiumCost) {
		// Counted before the event is sent, so the card store exit reflects this purchase even
		// though this event carries no count.
		PersistentObjectComponent<AnalyticsManager>.Instance.m_numCardPackPurchases++;
		
		AnalyticEvent ae = new AnalyticEvent("UI/CardStore/Purchase/" + cardPack);
		ae.AddInt("v", 1);
		ae.AddInt("tokenCost", tokenCost);
		ae.AddInt("premiumCost", premiumCost);
		ae.AddInt("cardsGained", cardsGained);
		AddCommonStatsToEvent(ae);
		AddCurrencyStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnDailyCardPurchase(Card card, int tokenCost) {
		PersistentObjectComponent<AnalyticsManager>.Instance.m_numCardPackPurchases++;
		
		// The rarity enum's name forms the last part of the event name; for Gold the name is
		// "UI/CardStore/Purchase/DailyCard_Gold".
		AnalyticEvent ae = new AnalyticEvent("UI/CardStore/Purchase/DailyCard_" + card.Rarity);
		ae.AddInt("v", 1);
		ae.AddInt("tokenCost", tokenCost);
		AddCardDetailsToEvent(ae, card);
		AddCommonStatsToEvent(ae);
		AddCurrencyStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnIAPPurchase(int premiumGained, float usdPrice, MelriLor.Store.Transaction transaction) {
		// A null transaction sends nothing and leaves the IAP count unchanged.
		if (transaction != null) {
			PersistentObjectComponent<AnalyticsManager>.Instance.m_numIAPPurchases++;
            var name = transaction.Product.Name;
			// Spaces and parentheses become underscores so the product name can form part of the
			// event path. For example, "Gems (Large)" becomes "Gems__Large_".
			name = name.Replace(' ', '_');
			name = name.Replace('(', '_');
			name = name.Replace(')', '_');
			// Sent with verified 0.
			SendIAPEvent(name, premiumGained, usdPrice, false);
        }
	}
	
	System.Collections.IEnumerator VerifyReceipt(string receipt, string name, int premiumGained, float cost) {
		string url = string.Format("{0}?receipt={1}&sandbox={2}&useHttpCodes=true", PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigAS.IAPReceiptVerificationURL, receipt, "false");
		WWW verify = new WWW(url);
		yield return verify;
	
		if (verify.isDone && string.IsNullOrEmpty(verify.error)) {
			MelriLor.Core.Log.Debug("IAP Verification Result:\n" + verify.text);
			if (verify.text != "Invalid receipt<br />") {
				SendIAPEvent(name, premiumGained, cost, true);
			}
		}
	}
	
	/// <summary>
	/// Shared IAP event builder; the verified argument is sent as the integer 1 or 0. Because
	/// currency stats are read when this runs, they show the balances at send time.
	/// </summary>
	static void SendIAPEvent(string productName, int premiumGained, float cost, bool verified) {
		AnalyticEvent ae = new AnalyticEvent("UI/IAPStore/Purchase/" + productName);
		ae.AddInt("v", 1);
		ae.AddFloat("cost", cost);
		ae.AddInt("premiumGained", premiumGained);
		ae.AddInt("verified", verified ? 1 : 0);
		AddCommonStatsToEvent(ae);
		AddCurrencyStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnEnergyPurchase(int energyGained, int cost) {
		// Sets the flag that the energy store exit reports; the energy gain and premium cost come
		// from the caller.
		PersistentObjectComponent<AnalyticsManager>.Instance.m_energyPurchased = true;
		AnalyticEvent ae = new AnalyticEvent("UI/EnergyStore/Purchase");
		ae.AddInt("v", 1);
		ae.AddInt("premiumCost", cost);
		ae.AddInt("energyGain", energyGained);
		AddCommonStatsToEvent(ae);
		AddCurrencyStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnEnergyRequested() {
		// Marks the visit so the energy store exit reports energyRequested 1.
		PersistentObjectComponent<AnalyticsManager>.Instance.m_energyRequested = true;
		AnalyticEvent ae = new AnalyticEvent("UI/EnergyStore/FriendRequest");
		ae.AddInt("v", 1);
		AddCommonStatsToEvent(ae);
		AddCurrencyStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnFacebookLogin() {
		AnalyticEvent ae = new AnalyticEvent("FacebookLogin");
		AddCommonStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnFacebookClose() {
		AnalyticEvent ae = new AnalyticEvent("FacebookPopupClosed");
		AddCommonStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnWatchVideo(string scene) {
		// Sets the shared flag that both the IAP and card store exit events report, whatever scene
		// is passed.
		PersistentObjectComponent<AnalyticsManager>.Instance.m_videoWatched = true;
		// The scene string is inserted into the path unchanged; "IAPStore" gives
		// "UI/IAPStore/VideoWatched".
		AnalyticEvent ae = new AnalyticEvent("UI/" + scene + "/VideoWatched");
		AddCommonStatsToEvent(ae);
		AddCurrencyStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnMatchMakingEnter() {
		AnalyticEvent ae = new AnalyticEvent("UI/Matchmaking/Enter");
		// Reports the configured single-battle energy cost truncated to int, not an amount
		// actually spent.
		ae.AddInt("energyCost", (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Energy_Cost_Single_Battle);
		AddCurrencyStatsToEvent(ae);
		AddCommonStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnSelectOpponent(int index, MatchDescription match) {
		AnalyticEvent ae = new AnalyticEvent("UI/Matchmaking/OpponentSelected");
		ae.AddInt("playerMonster", Profile.PlayerProfile.CurrentMonsterIndex);
		ae.AddInt("playerMonsterLevel", Profile.PlayerProfile.Monster.Level);
		// With no cached leaderboard score the rank is sent as the string "-1". Ranks are always
		// sent as strings.
		if (PersistentObjectComponent<LeaderboardsCache>.Instance.LatestUserScore != null) {
			ae.AddString("playerRank", PersistentObjectComponent<LeaderboardsCache>.Instance.LatestUserScore.Rank.ToString());
		} else {
			ae.AddString("playerRank", "-1");
		}
		ae.AddInt("opponentSelected", index);
		ae.AddString("opponentRank", match.Rank.ToString());
		ae.AddString("popRewardForWin", match.ScoreForWin.ToString());
		AddCommonStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnRefreshMatchmaking() {
		AnalyticEvent ae = new AnalyticEvent("UI/Matchmaking/Refresh");
		// premiumSpend is the configured refresh cost truncated to int, read when the event is
		// built.
		ae.AddInt("premiumSpend", (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Costs_RefreshOpponents);
		AddCommonStatsToEvent(ae);
		AddCurrencyStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnBattleEnd(bool battleWon) {
		// Needs a live battle: GameContext's monster and city and the CurrentMatch opponent state
		// are read directly.
		AnalyticEvent ae = new AnalyticEvent(battleWon ? "Battle/Result/Win" : "Battle/Result/Lose");
		if (PersistentObjectComponent<LeaderboardsCache>.Instance.LatestUserScore != null) {
			ae.AddString("playerRank", PersistentObjectComponent<LeaderboardsCache>.Instance.LatestUserScore.Rank.ToString());
			ae.AddString("playerPopulation", PersistentObjectComponent<LeaderboardsCache>.Instance.LatestUserScore.Score.ToString());
		} else {
			ae.AddString("playerRank", "-1");
			ae.AddString("playerPopulation", "-1");
		}
		// Only one remaining-strength key is sent: the player's monster health on a win, or the
		// opponent city's health on a loss.
		if (battleWon) {
			ae.AddInt("playerStrengthRemaining", GameContext.Instance.Monster.GetComponent<HealthComponent>().CurrentHealth);	
		} else {
			ae.AddInt("opponentStrengthRemaining", GameContext.Instance.City.GetComponent<HealthComponent>().CurrentHealth);
		}
		ae.AddInt("playerMonster", Profile.PlayerProfile.CurrentMonsterIndex);
		ae.AddInt("playerMonsterLevel", Profile.PlayerProfile.Monster.Level);
        ae.AddInt("opponentCityLevel", PersistentObjectComponent<CurrentMatch>.Instance.OpponentUserState.CityLevel);
        // levelDiff is the opponent city level minus the player monster level. A level 12 city
        // against a level 10 monster gives 2, which CalculateBattleExp uses with the result to
        // recompute the experience gained.
        int levelDiff =  PersistentObjectComponent<CurrentMatch>.Instance.OpponentUserState.CityLevel - Profile.PlayerProfile.Monster.Level;
        int expGained = ExperienceUtility.CalculateBattleExp(battleWon, levelDiff);
		ae.AddInt("playerMonsterExpGained", expGained);
        // On a win the monster's GatchaChance is reported as tokens; on a loss it is the
        // configured Token_ForLoss truncated to int.
        ae.AddInt("tokensGained", battleWon ? Profile.PlayerProfile.Monster.GatchaChance : (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Token_ForLoss);
		// Population is sent as a string, "0" on a loss.
		ae.AddString("populationGained", battleWon ? PersistentObjectComponent<CurrentMatch>.Instance.ChosenMatch.ScoreForWin.ToString() : "0");
		// Reports BattleTurnCount plus one, so a count of 4 is sent as 5.
		ae.AddInt("turnsPlayed", PersistentObjectComponent<TemporaryRewards>.Instance.BattleTurnCount+1);
		ae.AddInt("perfectInteractions", PersistentObjectComponent<TemporaryRewards>.Instance.BattlePerfectInteractions);
		ae.AddInt("megazonesUsed", PersistentObjectComponent<TemporaryRewards>.Instance.BattleMegazonesUsed);
		AddCommonStatsToEvent(ae);
		AddCurrencyStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnMonsterUnlocked(Profile.ProfileMonster monster) {
		string eventCategory = "Monsters/";
		// Monster IDs 0 to 3 map to fixed path segments and any other ID to "Other/". These
		// segments end in a slash because the unlock ordinal follows.
		switch(monster.MonsterID) {
		case 0:
			eventCategory += "LFerocious/";
			break;
		case 1:
			eventCategory += "MrShigoto/";
			break;
		case 2:
			eventCategory += "BoatHead/";
			break;
		case 3:
			eventCategory += "ReginaldS/";
			break;
		default:
			eventCategory += "Other/";
			break;
		}
		// The ordinal uses the owned count at call time, so it should already include the new
		// monster. Counts 1 to 3 get st, nd, rd; 4 gives "4thUnlock", making
		// "Monsters/BoatHead/4thUnlock" for ID 2.
		switch(Profile.PlayerProfile.NumOwnedMonsters) {
		case 1:
			eventCategory += "1stUnlock";
			break;
		case 2:
			eventCategory += "2ndUnlock";
			break;
		case 3:
			eventCategory += "3rdUnlock";
			break;
		default:
			eventCategory += Profile.PlayerProfile.NumOwnedMonsters + "thUnlock";
			break;
		}
		AnalyticEvent ae = new AnalyticEvent(eventCategory);
		// Levels of array entries 0 to 3 are always read, whichever monster unlocked, so
		// MonsterArray must hold at least four entries.
		ae.AddInt("v", Profile.PlayerProfile.NumOwnedMonsters);
		ae.AddInt("lordFerociousLvl", Profile.PlayerProfile.MonsterArray[0].Level);
		ae.AddInt("mrShigotoLvl", Profile.PlayerProfile.MonsterArray[1].Level);
		ae.AddInt("boatHeadLvl", Profile.PlayerProfile.MonsterArray[2].Level);
		ae.AddInt("reginaldStarfireLvl", Profile.PlayerProfile.MonsterArray[3].Level);
		AddCommonStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnMonsterLevelUp(Profile.ProfileMonster monster) {
		string eventCategory = "Monsters/";
		// Uses the same ID mapping as OnMonsterUnlocked but without the trailing slash, because
		// "/LevelUp" is appended next.
		switch(monster.MonsterID) {
		case 0:
			eventCategory += "LFerocious";
			break;
		case 1:
			eventCategory += "MrShigoto";
			break;
		case 2:
			eventCategory += "BoatHead";
			break;
		case 3:
			eventCategory += "ReginaldS";
			break;
		default:
			eventCategory += "Other";
			break;
		}
		AnalyticEvent ae = new AnalyticEvent(eventCategory + "/LevelUp");
		// The new level goes under the key "v", followed by each upgrade level of this monster.
		ae.AddInt("v", monster.Level);
		ae.AddInt("megaDmgLvl", monster.MegazoneAtkDmgLvl);
		ae.AddInt("megaChanceLvl", monster.MegazoneChargeRateLvl);
		ae.AddInt("criticalDmgLvl", monster.CriticalDmgLvl);
		ae.AddInt("criticalChanceLvl", monster.CriticalChanceLvl);
		ae.AddInt("interactionBuffLvl", monster.InteractionBuffLvl);
		ae.AddInt("gatchaLvl", monster.GatchaChanceLvl);
		// Levels are indexed by Element's integer value.
		ae.AddInt("buffBlueLvl", monster.ElementMultiplierLvls[(int)Element.Blue]);
		ae.AddInt("buffGreenLvl", monster.ElementMultiplierLvls[(int)Element.Green]);
		ae.AddInt("buffRedLvl", monster.ElementMultiplierLvls[(int)Element.Red]);
		ae.AddInt("buffYellowLvl", monster.ElementMultiplierLvls[(int)Element.Yellow]);
		AddCommonStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnCityLevelUp() {
		AnalyticEvent ae = new AnalyticEvent("City/LevelUp");
		ae.AddInt("v", Profile.PlayerProfile.City.Level);
		ae.AddInt("criticalDmgLvl", Profile.PlayerProfile.City.CriticalDmgLvl);
		ae.AddInt("criticalChanceLvl", Profile.PlayerProfile.City.CriticalChanceLvl);
		// Rarity buff levels are indexed by the CardRarity integer value, so the array must cover
		// Diamond's index.
		ae.AddInt("buffBronzeLvl", Profile.PlayerProfile.City.RarityMultiplierLvls[(int)CardRarity.Bronze]);
		ae.AddInt("buffSilverLvl", Profile.PlayerProfile.City.RarityMultiplierLvls[(int)CardRarity.Silver]);
		ae.AddInt("buffGoldLvl", Profile.PlayerProfile.City.RarityMultiplierLvls[(int)CardRarity.Gold]);
		ae.AddInt("buffDiamondLvl", Profile.PlayerProfile.City.RarityMultiplierLvls[(int)CardRarity.Diamond]);
		AddCommonStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnInboxEnter(string reason) {
		AnalyticEvent ae = new AnalyticEvent("UI/Inbox/Entered/" + reason);
		// The key "v" carries the unread message count at the moment the inbox opens.
		ae.AddInt("v", PersistentObjectComponent<InboxManager>.Instance.NumUnreadMessages());
		AddCommonStatsToEvent(ae);
		AddCurrencyStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnInboxMessageRead(Inbox.GameMessageType Type) {
		AnalyticEvent ae = new AnalyticEvent("UI/Inbox/MessageRead/" + Type.ToString());
		AddCommonStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnCardGatchad(bool isAttack, CardRarity rarity, int cardID) {
		// Side and rarity form the path; an attack card of Gold rarity gives
		// "Decks/Attack/CardGatchad/Gold".
		AnalyticEvent ae = new AnalyticEvent(string.Format("Decks/{0}/CardGatchad/{1}", isAttack ? "Attack" : "Defense", rarity.ToString()));
        if (isAttack)
        {
            // The card is looked up by ID in the database table for its side, so cardID must exist
            // in that table.
            AttackCardData data = Database.Instance.GetData<AttackCardData>();
            AddCardDetailsToEvent(ae, data[cardID]);
        } else {
            DefenseCardData data = Database.Instance.GetData<DefenseCardData>();
			AddCardDetailsToEvent(ae, data[cardID]);
        }
		AddCommonStatsToEvent(ae);
		ae.Send();
	}
	
	public static void OnSocialShare(string type) {
		// The share type string is appended to the path unchanged.
		AnalyticEvent ae = new AnalyticEvent("UI/SocialShare/" + type);
		AddCommonStatsToEvent(ae);
		ae.Send();
	}
	
	/// <summary>
	/// Shares the "UI/SocialShare/" path with OnSocialShare but adds the full card details.
	/// </summary>
	public static void OnSocialShareCard(Card card) {
		AnalyticEvent ae = new AnalyticEvent("UI/SocialShare/Card");
		AddCardDetailsToEvent(ae, card);
		AddCommonStatsToEvent(ae);
		ae.Send();
	}
}
