/*
 * Builds the card store popup and its pack buttons, then checks that buying a pack charges its
 * price and adds cards of the expected types and rarities. CardStoreScreen.Open wires and
 * activates the popup. PackButton adds a button under a store node, backed by a one-pack library
 * built from the type, currency and price passed in. CompleteNUF edits the saved tutorial state so
 * that a test can act as a returning player. The tests then call BuyCardPack with such a button
 * and compare tokens, currency, inventory counts and the rewards from RewardHandler before and
 * after.
 */
using System.Linq;
using Data;
using Profile;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Plays the scene's part for the card store popup (jobs 21, 22, 27): its nodes, tabs and pack buttons.
    /// </summary>
    internal static class CardStoreScreen
    {
        /// <summary>The CardStore popup under UIRoot/Popups with its nodes and tabs, enabled.</summary>
        public static CardStore Open()
        {
            GameObject go = GameScenes.Child(SceneParts.UI.Popups.gameObject, "CardStore", false);
            go.AddComponent<ButtonTrigger>();
            CardStore store = go.AddComponent<CardStore>();
            SceneParts.Wire(store);
            go.SetActive(true);
            Engine.RunFrame();
            return store;
        }

        /// <summary>A pack button under the node, whose library describes the pack at that price.</summary>
        public static GameObject PackButton(GameObject node, CardPackType type, bool premium, int cost)
        {
            CardPackLibrary library = ScriptableObject.CreateInstance<CardPackLibrary>();
            // Each pack rewards five cards, which the tests use as the expected growth in
            // inventory.
            CardPackDescription pack = new CardPackDescription { PackName = type.ToString(), PackType = type, IsPremiumCost = premium, CostAmount = cost, NumCardsRewarded = 5 };
            // The library holds just this pack, as its MultiPack entry.
            library.Packs = new[] { new CardPackVisuals { MultiPack = pack } };
            GameObject button = new GameObject(type + "Button");
            // Passing false keeps the button's local transform rather than its world position.
            button.transform.SetParent(node.transform, false);
            UICardPack ui = button.AddComponent<UICardPack>();
            ui.CardPackType = type;
            ui.CardPackLibrary = library;
            return button;
        }

        /// <summary>Marks the tutorial done in storage and reloads it, as for a returning player.</summary>
        public static void CompleteNUF()
        {
            // Saves first so that storage holds the current tutorial state before it is read back
            // and edited.
            PlayerProfile.NUF.Save();
            MelriLor.Core.Storage.DictionaryValue stored;
            MelriLor.Core.Storage.KeyValueStorage.TryGetKeyValue("NUF", out stored);
            // The stored values are copied into a plain dictionary so the "CS" entry can be
            // replaced.
            System.Collections.Generic.Dictionary<string, MelriLor.Core.Storage.Value> nuf = stored.ToDictionary(p => p.Key, p => p.Value);
            nuf["CS"] = (int)ProfileNUF.NUFStep.Complete;
            MelriLor.Core.Storage.KeyValueStorage.SetDictionary("NUF", nuf);
            // Loading again makes the profile use the edited state.
            PlayerProfile.NUF.Load();
        }
    }

    /// <summary>
    /// Job 21: buying a card pack spends its price and adds random cards of the rarities the gacha table gives.
    /// </summary>
    [Collection("Engine")]
    public class Job21CardPackTests
    {
        [Fact]
        public void BuyACardPack()
        {
            Assert.True(Harness.Boot());
            CardStore store = CardStoreScreen.Open();
            GameObject button = CardStoreScreen.PackButton(store.TokenPackNode, CardPackType.BasicPack, false, 2000);
            // Tops tokens up to exactly 2000, so a 2000-token pack leaves 0.
            PlayerProfile.Tokens.Increase(2000 - PlayerProfile.Tokens.Current);
            int owned = PlayerProfile.AttackCards.Inventory.Count + PlayerProfile.DefenseCards.Inventory.Count;

            store.BuyCardPack(button);
            Assert.Equal(0, PlayerProfile.Tokens.Current);
            var rewards = RewardHandler.Instance.LastGameRewards;
            Assert.Equal(owned + 5, PlayerProfile.AttackCards.Inventory.Count + PlayerProfile.DefenseCards.Inventory.Count);
            // GachaChance: a BasicPack holds 4 bronze and 1 silver, or 3 bronze, 1 silver and 1 gold.
            string rarities = string.Join(",", rewards.Select(r => r.Card.Rarity).OrderBy(r => r));
            Assert.Contains(rarities, new[] { "Bronze,Bronze,Bronze,Bronze,Silver", "Bronze,Bronze,Bronze,Silver,Gold" });
            // A mixed pack alternates monster and city cards, each flagged new.
            for (int i = 1; i < rewards.Count; i++)
            {
                // No two adjacent rewards have the same type.
                Assert.NotEqual(rewards[i - 1].Type, rewards[i].Type);
            }
            foreach (GameReward reward in rewards)
            {
                // An AttackCard reward belongs to AttackCards; any other type is looked up in
                // DefenseCards.
                ProfileCardCollection cards = reward.Type == RewardType.AttackCard ? PlayerProfile.AttackCards : PlayerProfile.DefenseCards;
                Assert.Contains(reward.CardID, cards.NewCards.CardList);
            }
        }

        [Fact]
        public void MonsterPackGivesOnlyMonsterCardsOfItsRarities()
        {
            Assert.True(Harness.Boot());
            CardStore store = CardStoreScreen.Open();
            PlayerProfile.Currency.Increase(1000);
            int currency = PlayerProfile.Currency.Current;

            store.BuyCardPack(CardStoreScreen.PackButton(store.DefaultPremiumPackNode, CardPackType.MonsterPack, true, 1000));
            Assert.Equal(currency - 1000, PlayerProfile.Currency.Current);
            var rewards = RewardHandler.Instance.LastGameRewards;
            Assert.All(rewards, r => Assert.Equal(RewardType.AttackCard, r.Type));
            // A monster pack's rarities are fixed: two bronze, two silver and one gold.
            Assert.Equal("Bronze,Bronze,Silver,Silver,Gold", string.Join(",", rewards.Select(r => r.Card.Rarity).OrderBy(r => r)));
        }

        [Fact]
        public void UnaffordablePackSpendsNothingAndOpensTheCurrencyStore()
        {
            Assert.True(Harness.Boot());
            CardStore store = CardStoreScreen.Open();
            int currency = PlayerProfile.Currency.Current;
            int owned = PlayerProfile.AttackCards.Inventory.Count + PlayerProfile.DefenseCards.Inventory.Count;

            // The price is one more than the player holds.
            store.BuyCardPack(CardStoreScreen.PackButton(store.DefaultPremiumPackNode, CardPackType.PremiumPack, true, currency + 1));
            Assert.Equal(currency, PlayerProfile.Currency.Current);
            Assert.Equal(owned, PlayerProfile.AttackCards.Inventory.Count + PlayerProfile.DefenseCards.Inventory.Count);
            Assert.True(SceneParts.Flow.IsTriggerSet("iap.enter"));
        }

        [Fact]
        public void OfflineAfterTheTutorialNothingIsBought()
        {
            // BootOffline returns false here, and the test expects it.
            Assert.False(Harness.BootOffline());
            CardStoreScreen.CompleteNUF();
            CardStore store = CardStoreScreen.Open();
            int tokens = PlayerProfile.Tokens.Current;
            int owned = PlayerProfile.AttackCards.Inventory.Count + PlayerProfile.DefenseCards.Inventory.Count;

            // Offline after the tutorial, BuyCardPack neither charges tokens nor adds cards.
            store.BuyCardPack(CardStoreScreen.PackButton(store.TokenPackNode, CardPackType.BasicCard, false, 400));
            Assert.Equal(tokens, PlayerProfile.Tokens.Current);
            Assert.Equal(owned, PlayerProfile.AttackCards.Inventory.Count + PlayerProfile.DefenseCards.Inventory.Count);
        }
    }
}
