/*
 * Buys a premium currency pack through the platform billing and checks what the profile gains.
 * BootWithStore builds an inactive button and points both ResourcesObject paths at the same pack
 * asset. It sets every IAPProductPopulator reference, adds IAPProductPurchase, then activates the
 * button and runs one frame. BuyPremiumCurrency marks the next purchase of the store id as paid
 * and checks the credit, the purchase count, the analytics event and the ads flag. It also checks
 * that a later catalogue update credits nothing twice. The other test shows that a refused
 * purchase and an unreachable store both leave the profile unchanged.
 */
using System.Linq;
using MelriLor.Analytics;
using MelriLor.Store;
using Profile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 34: a premium currency pack bought through the store; unpaid unless the billing is marked paid.
    /// </summary>
    [Collection("Engine")]
    public class Job34IAPTests
    {
        private const string PackPath = "Store/PCPackSmall";
        /// <summary>
        /// This is the id given to MarkNextPurchasePaid; the paid purchase only goes through when
        /// the id names the pack at PackPath.
        /// </summary>
        private const string StoreId = "pc.small";

        /// <summary>The boot, then the shipped pack's button.</summary>
        internal static IAPProductPurchase BootWithStore()
        {
            Assert.True(Harness.Boot());

            GameObject button = new GameObject("PackButton");
            // The button stays inactive while its fields are assigned, so Unity runs the
            // components' activation only once every reference is set.
            button.SetActive(false);
            IAPProductPopulator populator = button.AddComponent<IAPProductPopulator>();
            populator.StoreProduct = new ResourcesObject { ResourcePath = PackPath };
            populator.BaseProduct = new ResourcesObject { ResourcePath = PackPath };
            // RewardText sits on the button itself, and the test reads the pack's reward amount
            // from it.
            populator.RewardText = button.AddComponent<Text>();
            populator.ProductImage = new GameObject("Image").AddComponent<Image>();
            populator.BonusPercentageContainer = new GameObject("Bonus");
            populator.BonusPercentageText = new GameObject("BonusText").AddComponent<Text>();
            populator.NonSalesContainer = new GameObject("NonSale");
            populator.NonSalePriceText = new GameObject("Price").AddComponent<Text>();
            populator.SalesContainer = new GameObject("Sale");
            populator.SaleDiscountedPriceText = new GameObject("SalePrice").AddComponent<Text>();
            populator.SaleRegularPriceText = new GameObject("RegularPrice").AddComponent<Text>();
            populator.DiscountPercentageContainer = new GameObject("Discount");
            populator.DiscountPercentageText = new GameObject("DiscountText").AddComponent<Text>();
            IAPProductPurchase purchase = button.AddComponent<IAPProductPurchase>();
            button.SetActive(true);
            // One frame lets the populator fill its texts, so the reward reads 500 before any
            // purchase is made.
            Engine.RunFrame();
            return purchase;
        }

        [Fact]
        public void BuyPremiumCurrency()
        {
            IAPProductPurchase purchase = BootWithStore();
            Assert.Equal("500", purchase.GetComponent<IAPProductPopulator>().RewardText.text);
            int before = PlayerProfile.Currency.Current;

            // Without this mark the billing refuses the purchase, as the next test shows.
            PlatformBilling.MarkNextPurchasePaid(StoreId);
            purchase.Purchase();
            // Sixty frames give the purchase flow time to finish before the profile is read.
            Engine.RunFrames(60);

            Assert.Equal(before + 500, PlayerProfile.Currency.Current);
            Assert.Equal(1, PlayerProfile.Session.TotalIAPPurchasesMade);
            Assert.Contains(Analytics.SentEvents, e => e.Name == "UI/IAPStore/Purchase/Small_Pack");
            // A purchase turns the ads off (DisableAdsOnPurchase).
            Assert.True(PersistentObjectComponent<AdvertisingManager>.Instance.AdsDisabled);

            // A later store update restores purchases: the finished one is not credited again.
            StoreManager.Instance.UpdateCatalogue();
            // Currency and count are the same after the update, which shows the finished purchase
            // is not credited a second time.
            Engine.RunFrames(10);
            Assert.Equal(before + 500, PlayerProfile.Currency.Current);
            Assert.Equal(1, PlayerProfile.Session.TotalIAPPurchasesMade);
        }

        [Fact]
        public void UnpaidOrUnreachableStoreAddsNothing()
        {
            IAPProductPurchase purchase = BootWithStore();
            ErrorMessage popup = SceneParts.ErrorPopup();
            int before = PlayerProfile.Currency.Current;

            // Nothing marked paid: the billing refuses, the failure is shown with its code.
            purchase.Purchase();
            Engine.RunFrames(30);
            // The failure text starts with its numeric code, and the shield check shows the flow
            // gave input back after the failure.
            Assert.Equal("5007: The purchase failed.", SceneParts.ErrorText(popup));
            Assert.False(InputShield.IsInputShieldEnabled());

            // The store cannot be reached: the request is never made.
            PlatformBilling.IsAvailable = false;
            // This time the purchase is marked paid, so the unchanged balance at the end shows
            // that the unavailable store stopped it, not a refusal.
            PlatformBilling.MarkNextPurchasePaid(StoreId);
            purchase.Purchase();
            Engine.RunFrames(30);
            Assert.Equal("Cannot connect.", SceneParts.ErrorText(popup));

            // Neither attempt credits currency, counts a purchase or sends a purchase event.
            Assert.Equal(before, PlayerProfile.Currency.Current);
            Assert.Equal(0, PlayerProfile.Session.TotalIAPPurchasesMade);
            Assert.DoesNotContain(Analytics.SentEvents, e => e.Name.StartsWith("UI/IAPStore/Purchase"));
        }
    }
}
