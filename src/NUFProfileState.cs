/*
 * Prepares the player profile for each tutorial step. OnNUFStepChanged reads the current step of
 * the ProfileNUF it was built with, then grants monster ownership, currency, tokens, experience or
 * cards, clears the defense deck, or loads a scripted battle. Steps not listed change nothing.
 * Several helpers top a value up to the level a step needs rather than adding a fixed amount.
 */
using System;

public class NUFProfileState {
   private Profile.ProfileNUF NUF { get; set; }

   public NUFProfileState(Profile.ProfileNUF nuf) {
      this.NUF = nuf;
   }

   public void OnNUFStepChanged() {
      switch(this.NUF.CurrentStep) {
         // ChooseMonster clears ownership of every monster so the choice starts from nothing.
         // GiftRegularCardPack, ReceiveRegularCardPack and InputName all empty the defense deck.
         case Profile.ProfileNUF.NUFStep.ChooseMonster:       this.OnChooseMonster(); break;
         case Profile.ProfileNUF.NUFStep.FirstBattle:         NUFBattleSettingsManager.Instance.LoadBattle(); break;
         case Profile.ProfileNUF.NUFStep.GiftPremiumCurrency: this.EnsureMonsterUnlocked(); break;
         case Profile.ProfileNUF.NUFStep.GiftPremiumCardPack: this.OnGiftPremiumCardPack(); break;
         case Profile.ProfileNUF.NUFStep.GoToManageMonsterCards:
         case Profile.ProfileNUF.NUFStep.ManageMonsterCards:  this.OnManageMonsterCards(); break;
         case Profile.ProfileNUF.NUFStep.SecondBattle:        NUFBattleSettingsManager.Instance.LoadBattle(); break;
         case Profile.ProfileNUF.NUFStep.GoToFeeding1:
         case Profile.ProfileNUF.NUFStep.GoToFeeding2:        this.OnGoToFeeding(); break;
         case Profile.ProfileNUF.NUFStep.TeachFeeding:        this.OnTeachFeeding(); break;
         case Profile.ProfileNUF.NUFStep.GiftRegularCardPack: this.OnGiftRegularCardPack(); Profile.PlayerProfile.DefenseCards.Deck.Clear(); break;
         case Profile.ProfileNUF.NUFStep.ReceiveRegularCardPack:
         case Profile.ProfileNUF.NUFStep.InputName:           Profile.PlayerProfile.DefenseCards.Deck.Clear(); break;
         case Profile.ProfileNUF.NUFStep.GoToManageCityCards:
         case Profile.ProfileNUF.NUFStep.ManageCityCards:     this.OnManageCityCards(); break;
      }
   }

   private void OnChooseMonster() {
      foreach(Profile.ProfileMonster monster in Profile.PlayerProfile.MonsterArray) {
         monster.IsOwned = false;
      }
   }

   private void OnGiftPremiumCardPack() {
      // Ensure they have the required amount of currency to buy a card pack.
      int required = 300;
      Profile.ProfileCurrency currency = Profile.PlayerProfile.Currency;
      if(!currency.CanAfford(required)) {
         int amount = required - currency.Current;
         currency.Increase(amount, false);
      }

      this.EnsureMonsterUnlocked();
   }

   private void OnManageMonsterCards() {
      this.EnsureMonsterUnlocked();
   }

   private void OnGoToFeeding() {
      EnsureMonsterUnlocked();

      // Give current monster enough XP to feed.
      if(0 <= Profile.PlayerProfile.CurrentMonsterIndex && Profile.PlayerProfile.CurrentMonsterIndex < Profile.PlayerProfile.MonsterArray.Length) {
         // Find the amount of XP that will be awarded by the matches we expect the player to win.
         NUFBattleSettings firstSettings = UnityEngine.Resources.Load<NUFBattleSettings>("Data/NUF/NUFFirstBattleSettings");
         NUFBattleSettings secondSettings = UnityEngine.Resources.Load<NUFBattleSettings>("Data/NUF/NUFSecondBattleSettings");
            
         Profile.ProfileMonster currentMonster = Profile.PlayerProfile.MonsterArray[Profile.PlayerProfile.CurrentMonsterIndex];
         // The monster is reset before the grant, so both GoToFeeding steps leave it with the same
         // total, the sum of the two battle rewards, instead of twice that.
         currentMonster.Reset();
            
         // Give the XP awarded by both battles.
         int experience = firstSettings.ExperienceReward + secondSettings.ExperienceReward;

         currentMonster.AddExperience(experience);
      }
   }
   
   private void EnsureMonsterUnlocked() {
      // Make sure that at least one monster is unlocked / owned by the player.
      bool monsterOwned = false;
      // Any owned monster is enough; with an empty array, nothing is unlocked.
      foreach(Profile.ProfileMonster monster in Profile.PlayerProfile.MonsterArray) {
         if(monster.IsOwned) {
            monsterOwned = true;
         }
      }

      // Unlock the first monster in the monster array.
      if(!monsterOwned) {
         // No monster is owned at this point, so the first element is chosen, and its MonsterID
         // becomes the current monster index.
         foreach(Profile.ProfileMonster monster in Profile.PlayerProfile.MonsterArray) {
            if(!monster.IsOwned) {
               monster.IsOwned = true;
               Profile.PlayerProfile.CurrentMonsterIndex = monster.MonsterID;
               break;
            }
         }
      }
   }

   private void OnTeachFeeding() {
      // Make sure the attack inventory holds the card used to teach feeding.
      NUFCardData data = UnityEngine.Resources.Load<NUFCardData>("Data/NUF/NUFReplaceInMonsterDeck");
      ProfileCardList cards = Profile.PlayerProfile.AttackCards.Inventory;
      // A card is added only while the attack inventory is empty; an inventory already holding any
      // card is left alone.
      while(cards.Count <= 0) {
         cards.AddCard(data.CardID);
      }
   }

   private void OnGiftRegularCardPack() {
      // Ensure they have the required amount of currency to buy a card pack.
      int required = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Gacha_BasicCardTokens;
      Profile.ProfileCurrency currency = Profile.PlayerProfile.Tokens;
      if(!currency.CanAfford(required)) {
         int amount = required - currency.Current;
         currency.Increase(amount, false);
      }
   }

   private void OnManageCityCards() {
      NUFCardSortEvents events = this.CreateCardSortEvents();
      NUFCityCards cityCards = UnityEngine.Resources.Load<NUFCityCards>("Data/NUF/NUFCityCards");
      // The available cards are copied into a new list, so the selection works on its own list
      // rather than on the asset's array.
      System.Collections.Generic.List<int> cards = NUFCardSortRuleUtilities.FindCards(cityCards.DefenseCards, new System.Collections.Generic.List<int>(cityCards.AvailableCards), false, events);

      ProfileCardCollection defenseCards = Profile.PlayerProfile.DefenseCards;
      defenseCards.Deck.Clear();

      NUFCardPackDefinition definitions = UnityEngine.Resources.Load<NUFCardPackDefinition>("Data/NUF/NUFCardPackDefinitions");
      // Inventory cards survive only if they belong to the second card pack, and they are appended
      // after the picked cards. For example, picks 3 and 7 with an inventory of 12 (in the pack)
      // and 5 (not in it) leave the inventory as 3, 7, 12.
      foreach(int cardID in defenseCards.Inventory.CardArray) {
         if(definitions.SecondCardPack.Contains(cardID)) {
            cards.Add(cardID);
         }
      }
      defenseCards.Inventory.CardArray = cards.ToArray();
   }
   
   private NUFCardSortEvents CreateCardSortEvents() {
      Data.DefenseCardData cardData = Data.Database.Instance.GetData<Data.DefenseCardData>();
      Data.PlaySkillData playSkillData = Data.Database.Instance.GetData<Data.PlaySkillData>();
      Data.HandSkillData handSkillData = Data.Database.Instance.GetData<Data.HandSkillData>();

      // Every enum value starts at zero, so the lookups below never miss a key. Both lambdas share
      // these dictionaries for the life of the returned events, so the counts accumulate across
      // calls.
      System.Collections.Generic.Dictionary<Data.PlaySkillType, int> PlaySkillCounts = new System.Collections.Generic.Dictionary<Data.PlaySkillType, int>();
      foreach(Data.PlaySkillType type in Enum.GetValues(typeof(Data.PlaySkillType))) {
         PlaySkillCounts[type] = 0;
      }
      System.Collections.Generic.Dictionary<Data.HandSkillType, int> HandSkillCounts = new System.Collections.Generic.Dictionary<Data.HandSkillType, int>();
      foreach(Data.HandSkillType type in Enum.GetValues(typeof(Data.HandSkillType))) {
         HandSkillCounts[type] = 0;
      }

      return new NUFCardSortEvents() {
         Validator  = (int cardID) => {
            Data.Card card = cardData[cardID];

            Data.PlaySkill playSkill = playSkillData[card.PlaySkill.Type];
            int playSkillCount = PlaySkillCounts[card.PlaySkill.Type];

            Data.HandSkill handSkill = handSkillData[card.HandSkill.Type];
            int handSkillCount = HandSkillCounts[card.HandSkill.Type];

            // A DeckLimit of zero or less means no limit. Otherwise a card is refused once its
            // play or hand skill has been counted that many times; for example, a limit of 2 with
            // a count of 2 refuses it.
            if(playSkill.DeckLimit > 0 && playSkillCount >= playSkill.DeckLimit ||
               handSkill.DeckLimit > 0 && handSkillCount >= handSkill.DeckLimit) {
               return false;
            }

            return true;
         },
         OnCardAdded = (System.Collections.Generic.List<int> cards, int index) => {
            // Only this callback raises the counts, so the Validator judges each card against the
            // cards added so far.
            int cardID = cards[index];

            Data.Card card = cardData[cardID];
            PlaySkillCounts[card.PlaySkill.Type]++;
            HandSkillCounts[card.HandSkill.Type]++;
         }
      };
   }
}
