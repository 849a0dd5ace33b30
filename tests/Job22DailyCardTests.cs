/*
 * Checks the daily card sold in the card store: after boot the store is opened and the manager's
 * shown card is compared with the card worked out from the served remote config and the server
 * time. The first test buys it with an exact token balance. It then checks that a repeat tap
 * charges nothing, and that moving the local server's clock a day ahead puts the next card on
 * sale. The second test tries to buy with one token too few.
 */
using System;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using Profile;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 22: one daily card a server day, bought once with tokens.
    /// </summary>
    [Collection("Engine")]
    public class Job22DailyCardTests
    {
        /// <summary>The served daily card of the given server day (cards cycle from the anchor date).</summary>
        private static DailyCardResource.DailyCardInfo CardOfDay(DateTime serverTime)
        {
            DailyCardResource data = RemoteConfigManager.Instance.DailyCardData;
            // The card index is the whole days since the anchor date, taken modulo the card count,
            // and the cast drops any part of a day. For example, 10 days and 6 hours after the
            // anchor with 4 cards gives 10 % 4 = 2, the third card.
            return data.DailyCards[(int)(serverTime - data.AnchorDate).TotalDays % data.DailyCards.Count];
        }

        private static TimeService Time()
        {
            return CoreObjectManager.ServiceManager.GetService<TimeService>();
        }

        [Fact]
        public void DailyCard()
        {
            Assert.True(Harness.Boot());
            CardStoreScreen.CompleteNUF();
            CardStore store = CardStoreScreen.Open();
            DailyCardManager daily = DailyCardManager.Instance;
            DailyCardResource.DailyCardInfo today = CardOfDay(Time().ComputedCurrentServerTime);
            Assert.True(daily.CanPurchaseCard);
            Assert.True(store.DailyCardNewFlag.activeSelf);
            Assert.Equal((int)today.CardType, daily.DisplayCard.CardID);
            // Adds the difference between the cost and the current balance, so the balance should
            // equal the cost and the zero left after buying shows the whole cost was charged.
            PlayerProfile.Tokens.Increase(today.TokenCost - PlayerProfile.Tokens.Current);

            store.BuyDailyCard();
            Assert.Equal(0, PlayerProfile.Tokens.Current);
            Assert.True(PlayerProfile.Session.DailyCard.Purchased);
            // Which collection receives the card depends on the card's isAttack flag.
            ProfileCardCollection cards = today.isAttack ? PlayerProfile.AttackCards : PlayerProfile.DefenseCards;
            Assert.Contains((int)today.CardType, cards.NewCards.CardList);
            Assert.False(daily.CanPurchaseCard);
            Assert.False(store.DailyCardNewFlag.activeSelf);

            // Bought once: a second tap charges nothing more.
            PlayerProfile.Tokens.Increase(today.TokenCost);
            store.BuyDailyCard();
            // Only the re-added cost remains, so the second tap took no tokens.
            Assert.Equal((int)today.TokenCost, PlayerProfile.Tokens.Current);

            // The next server day brings the next card, which can be bought again.
            LocalServer.ClockOffset = TimeSpan.FromDays(1);
            Time().Synchronise();
            Engine.RunFrames(3);
            // Deactivating and reactivating the store's object runs its Unity disable and enable
            // callbacks again before the next day's state is checked.
            store.gameObject.SetActive(false);
            store.gameObject.SetActive(true);
            Assert.True(daily.CanPurchaseCard);
            Assert.Equal((int)CardOfDay(Time().ComputedCurrentServerTime).CardType, daily.DisplayCard.CardID);
        }

        [Fact]
        public void UnaffordableDailyCardIsNotBought()
        {
            Assert.True(Harness.Boot());
            CardStore store = CardStoreScreen.Open();
            PlayerProfile.Tokens.Spend(PlayerProfile.Tokens.Current);
            // Empties the balance, then leaves it exactly one token below the current cost.
            PlayerProfile.Tokens.Increase(DailyCardManager.Instance.CurrentTokenCost - 1);

            store.BuyDailyCard();
            Assert.Equal(DailyCardManager.Instance.CurrentTokenCost - 1, PlayerProfile.Tokens.Current);
            Assert.False(PlayerProfile.Session.DailyCard.Purchased);
            Assert.True(DailyCardManager.Instance.CanPurchaseCard);
            // Instead of a purchase, the flow's trigger for the insufficient tokens state is set.
            Assert.True(SceneParts.Flow.IsTriggerSet("insufficient_tokens.enter"));
        }
    }
}
