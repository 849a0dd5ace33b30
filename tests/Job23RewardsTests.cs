/*
 * Tests how RewardHandler grants rewards: tokens, premium currency, energy and attack or defense
 * cards go straight into the profile, and card rewards then open the card reveal popup through the
 * flow animator's triggers. BuildReveal assembles that popup by hand with the populator,
 * controller, locators and templates the reveal uses. A tokens-only grant must raise further
 * change events over later frames without opening the reveal. Customer support claims with
 * out-of-range card ids or negative token amounts must grant nothing.
 */
using System.Collections.Generic;
using Data;
using Profile;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 23: rewards go into the profile, the card reveal is shown, invalid rewards are refused.
    /// </summary>
    [Collection("Engine")]
    public class Job23RewardsTests
    {
        /// <summary>The CardPackReveal popup under UIRoot/PopupsOverFrame, as the menu scene holds it (three card locators).</summary>
        private static CardRevealAnimationController BuildReveal()
        {
            UIRoot root = SceneParts.UI;
            GameObject go = new GameObject("CardPackReveal");
            // Built inactive so the components added below do not wake until every field is set,
            // when the object is activated at the end.
            go.SetActive(false);
            go.transform.SetParent(root.PopupsOverFrame, false);
            CardRevealPopulator populator = go.AddComponent<CardRevealPopulator>();
            // The controller may already be on the object once the populator is added, so it is
            // fetched first and only added when absent.
            CardRevealAnimationController controller = go.GetComponent<CardRevealAnimationController>() ?? go.AddComponent<CardRevealAnimationController>();
            populator.CardContainer = new GameObject("Cards").transform;
            populator.CardContainer.SetParent(go.transform, false);
            // Three locators, as in the menu scene; the test's two card rewards use only two of
            // them.
            for (int i = 0; i < 3; i++)
            {
                GameObject locator = new GameObject("Locator" + i);
                locator.transform.SetParent(populator.CardContainer, false);
                locator.AddComponent<CardRevealLocator>();
            }
            populator.AttackCardTemplate = new GameObject("AttackCard");
            populator.DefenseCardTemplate = new GameObject("DefenseCard");
            // Empty arrays rather than null, so there are no particles or extra objects to go
            // through.
            populator.ExplosionParticles = new ParticleSystem[0];
            controller.ButtonContinue = new GameObject("Continue");
            controller.ButtonNext = new GameObject("Next").AddComponent<Animator>();
            controller.ButtonShare = new GameObject("Share").AddComponent<Animator>();
            controller.Particles2Hide4Share = new GameObject[0];
            go.SetActive(true);
            return controller;
        }

        [Fact]
        public void RewardsCardReveal()
        {
            Assert.True(Harness.Boot());
            CardRevealAnimationController reveal = BuildReveal();
            Animator flow = SceneParts.Flow;
            // Balances before the grant, so each reward's exact increase can be checked.
            int tokens = PlayerProfile.Tokens.Current;
            int currency = PlayerProfile.Currency.Current;
            int energy = PlayerProfile.Energy.Current;

            // The bool constructor gives a card reward: true with id 24 goes to the attack cards,
            // false with id 25 to the defense cards, as the checks below show.
            PersistentObjectComponent<RewardHandler>.Instance.AddRewards(new List<GameReward>
            {
                new GameReward(RewardType.Tokens, 150),
                new GameReward(RewardType.PremiumCurrency, 20),
                new GameReward(RewardType.Energy, 5),
                new GameReward(true, 24),
                new GameReward(false, 25),
            });
            Assert.Equal(tokens + 150, PlayerProfile.Tokens.Current);
            Assert.Equal(currency + 20, PlayerProfile.Currency.Current);
            Assert.Equal(energy + 5, PlayerProfile.Energy.Current);
            Assert.Contains(24, PlayerProfile.AttackCards.Inventory.Cards);
            Assert.Contains(24, PlayerProfile.AttackCards.NewCards.CardList);
            Assert.Contains(25, PlayerProfile.DefenseCards.NewCards.CardList);

            // Once the cloud save has answered, the reveal opens with the two cards, hidden until revealed.
            Engine.RunUntil(() => flow.IsTriggerSet("card_pack_reveal.enter"), 100);
            Assert.True(flow.IsTriggerSet("card_pack_reveal.enter"));
            List<GameObject> shown = reveal.GetComponent<CardRevealPopulator>().ActiveCards;
            // The two card rewards give two shown cards.
            Assert.Equal(2, shown.Count);
            Assert.False(shown[0].activeSelf);
            Assert.Equal(24, reveal.GetComponent<CardRevealPopulator>().Cards[0].CardID);

            // The Next button asks the flow for the next card while cards remain.
            reveal.PlayNextRevealCard();
            Assert.True(flow.IsTriggerSet("card_pack_reveal_new_card"));
        }

        [Fact]
        public void CurrencyOnlyRewardsRefreshTheDisplaysWithoutAReveal()
        {
            Assert.True(Harness.Boot());
            BuildReveal();
            Animator flow = SceneParts.Flow;
            int changed = 0;
            PlayerProfile.Tokens.OnCurrencyChangedEvent += amount => changed++;

            PersistentObjectComponent<RewardHandler>.Instance.AddRewards(new List<GameReward> { new GameReward(RewardType.Tokens, 10) });
            // Events raised during the grant itself are set aside, so the next check proves the
            // count kept rising over the following frames.
            int afterGrant = changed;
            Engine.RunFrames(60);
            Assert.True(changed > afterGrant);
            // With no card among the rewards, the reveal is never entered.
            Assert.False(flow.IsTriggerSet("card_pack_reveal.enter"));
        }

        [Fact]
        public void InvalidCustomerSupportRewardsAreRefused()
        {
            Assert.True(Harness.Boot());
            RewardHandler handler = PersistentObjectComponent<RewardHandler>.Instance;
            int tokens = PlayerProfile.Tokens.Current;
            int cards = PlayerProfile.AttackCards.Inventory.Count;
            // The number of attack card rows, used as an out-of-range id. With 30 rows, "2,30" is
            // refused while "2,29" grants two cards.
            int tableSize = Database.Instance.GetData<AttackCardData>().Count;

            handler.ClaimCustomerSupport(CustomerSupportEffect.AttackCards, 0, "2," + tableSize, Support());
            handler.ClaimCustomerSupport(CustomerSupportEffect.AttackCards, 0, "-1", Support());
            handler.ClaimCustomerSupport(CustomerSupportEffect.Tokens, -50, null, Support());
            // The card count is unchanged even though id 2 alone would be valid, so a claim with
            // one bad id grants none of its cards.
            Assert.Equal(cards, PlayerProfile.AttackCards.Inventory.Count);
            Assert.Equal(tokens, PlayerProfile.Tokens.Current);

            // Valid ones are granted.
            handler.ClaimCustomerSupport(CustomerSupportEffect.AttackCards, 0, "2," + (tableSize - 1), Support());
            handler.ClaimCustomerSupport(CustomerSupportEffect.Tokens, 50, null, Support());
            Assert.Equal(cards + 2, PlayerProfile.AttackCards.Inventory.Count);
            Assert.Equal(tokens + 50, PlayerProfile.Tokens.Current);
        }

        private static GameMessage Support()
        {
            // A new customer support message for each claim, with an empty data dictionary.
            return new GameMessage(null, Inbox.GameMessageType.CustomerSupport, "ID_SUPPORT", "ID_SUPPORT", new Dictionary<string, object>(), true);
        }
    }
}
