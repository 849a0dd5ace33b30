/*
 * Exposes debug actions that edit the player profile and related managers directly. The
 * currency-style methods take a signed amount: a positive amount increases, a negative one spends
 * its magnitude, and zero does nothing. Level changes add, once per level, exactly the experience
 * the next level needs. Card resets rebuild inventory and deck from the profile defaults asset.
 */
using UnityEngine;
using Data;
using MelriLor.Advertising;
using Profile;
using Inbox;

public class DebugProfile : MonoBehaviour
{
	public void ChangePremiumCurrency(int amount)
	{
		if (amount > 0)
		{
			PlayerProfile.Currency.Increase(amount, false);
		}
		else if (amount < 0)
		{
			PlayerProfile.Currency.Spend(-amount);
		}
	}
	
	public void ChangeVirtualCurrency(int amount)
	{
		if (amount > 0)
		{
			PlayerProfile.Tokens.Increase(amount, false);
		}
		else if (amount < 0)
		{
			PlayerProfile.Tokens.Spend(-amount);
		}
	}
	
	public void ChangeStamina(int amount)
	{
		if (amount > 0)
		{
			PlayerProfile.Energy.Increase(amount, false);
		}
		else if (amount < 0)
		{
			PlayerProfile.Energy.Spend(-amount);
		}
	}
	
	public void ChangeTopTierCount(int amount)
	{
		if (amount > 0) {
			PlayerProfile.PCubed.TopTierCount += amount;
		} else if (amount < 0) {
			// With amount -3 this subtracts 3, the same as adding amount.
			PlayerProfile.PCubed.TopTierCount -= amount * -1;
		}

		// A negative result is clamped to 0 and sends no message. Any other result, including one
		// from a zero amount, sends a top-tier bragging inbox message.
		if (PlayerProfile.PCubed.TopTierCount < 0) {
			PlayerProfile.PCubed.TopTierCount = 0;
		} else {
			PersistentObjectComponent<InboxManager>.Instance.CreateLocalUserMessage (Inbox.GameMessageType.TopTierBragging, System.Guid.NewGuid ().ToString (), null);
		}

		// The public user state is pushed on every call, whichever branch ran.
		PersistentObjectComponent<MCTPCubedManager>.Instance.PushPublicUserState (null);
	}
	
	public void ChangeCityLevel(int amount)
	{
		// Each pass reads the level again, so an amount of 3 adds the experience for three
		// successive levels. Zero or a negative amount adds nothing.
		for (var i = 0; i < amount; ++i)
		{
			var exp = ExperienceUtility.ExpForNextLevel(PlayerProfile.City.Level, false);
			PlayerProfile.City.AddExperience(exp);
		}
	}
	
	public void ResetCityLevel()
	{
		PlayerProfile.City.Reset();
	}
	
	public void ChangeMonsterLevel(DebugMonsterLevelData data)
	{
		// The monster id is cast to int to index the profile's monster array, so ids must match
		// array positions.
		ProfileMonster target = PlayerProfile.MonsterArray [(int)data.Monster];

		for (int i = 0; i < data.Amount; ++i) {
			int exp = ExperienceUtility.ExpForNextLevel (target.Level, true);
			target.AddExperience (exp);
		}
	}
	
	public void ResetMonsterLevel(DebugMonsterLevelData data)
	{
		ProfileMonster monster = PlayerProfile.MonsterArray [(int)data.Monster];
		monster.Reset ();
	}
	
	public void UnlockAttackCards()
	{
		var database = Database.Instance.GetData<AttackCardData>();
		
		// Adds every attack card in the database and flags each as new, then raises a single
		// cards-updated notification after the loop.
		for (int i = 0, count = database.Count; i < count; ++i)
		{
			var cardId = database[i].CardID;
			
			PlayerProfile.AttackCards.Inventory.Add(cardId);
			PlayerProfile.AttackCards.NewCards.FlagCardNew(cardId);
		}
		
		PlayerProfile.AttackCards.InvokeCardsUpdated();
	}
	
	public void ResetAttackCards()
	{
		// If the defaults asset does not load, nothing is cleared or changed.
		var defaults = Resources.Load<ProfileDefaults>(PlayerProfile.DefaultProfilePath);
		
		if (defaults)
		{
			PlayerProfile.AttackCards.Clear();
			
			foreach (var cardId in defaults.AttackCardInventory)
			{
				PlayerProfile.AttackCards.Inventory.AddCard(cardId);
			}
			
			PlayerProfile.AttackCards.Deck.CardLimit = defaults.AttackDeckLimit;
			
			foreach (var cardId in defaults.AttackDeck)
			{
				PlayerProfile.AttackCards.Deck.AddCard(cardId);
			}
		}
	}
	
	public void UnlockDefenseCards()
	{
		// Mirrors UnlockAttackCards for defense cards.
		var database = Database.Instance.GetData<DefenseCardData>();
		
		for (int i = 0, count = database.Count; i < count; ++i)
		{
			var cardId = database[i].CardID;
			
			PlayerProfile.DefenseCards.Inventory.Add(cardId);
			PlayerProfile.DefenseCards.NewCards.FlagCardNew(cardId);
		}
		
		PlayerProfile.DefenseCards.InvokeCardsUpdated();
	}
	
	public void ResetDefenseCards()
	{
		// Mirrors ResetAttackCards, using the defense defaults.
		var defaults = Resources.Load<ProfileDefaults>(PlayerProfile.DefaultProfilePath);
		
		if (defaults)
		{
			PlayerProfile.DefenseCards.Clear();
			
			foreach (var cardId in defaults.DefenseCardInventory)
			{
				PlayerProfile.DefenseCards.Inventory.AddCard(cardId);
			}
			
			PlayerProfile.DefenseCards.Deck.CardLimit = defaults.DefenseDeckLimit;
			
			foreach (var cardId in defaults.DefenseDeck)
			{
				PlayerProfile.DefenseCards.Deck.AddCard(cardId);
			}
		}
	}
	
	public void UnlockAllMonsters()
	{
		PlayerProfile.UnlockAllMonsters();
	}
	
	public void ResetProfile()
	{
		PlayerProfile.Reset();
	}
	
	public void StartInterstitials()
	{
		Advertising.StartSession();
	}
	
	public void LoadInterstitials()
	{
		PersistentObjectComponent<AdvertisingManager>.Instance.CacheInterstitials();
	}
	
	public void ShowInterstitial()
	{
		PersistentObjectComponent<AdvertisingManager>.Instance.ShowInterstitial(null);
	}
	
	public void RefreshInbox()
	{
		PersistentObjectComponent<PCubedMessageReceiver>.Instance.ResetTimer();
	}
}
