using System;
using MelriLor.PCubed;
using Profile;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 27: a sale or event from the server changes store prices, banners and tunables while it runs, and they are restored after.
    /// </summary>
    [Collection("Engine")]
    public class Job27LimitedTimeEventsTests
    {
        /// <summary>An LTE message as the live-ops tool posts it to every player, lasting a day (or the given days).</summary>
        private static void Post(Inbox.PCubedMessageType type, string key, object value, string config, int days = 1)
        {
            LocalServer.Current.PostAppMessage(Harness.Message(type, "title", "ID_SALE_TITLE", "text", "ID_SALE_TEXT", "image_url", "", key, value, "config", config), days);
        }

        private static T Screen<T>(string name) where T : Component
        {
            return GameScenes.Child(SceneParts.UI.Scenes.gameObject, name, false).AddComponent<T>();
        }

        /// <summary>The inbox's sale banner as the scene holds it (its title text returned).</summary>
        private static SalesBannerPopulator InboxBanner(out Text title)
        {
            SalesBannerPopulator inboxBanner = Screen<SalesBannerPopulator>("InboxBanner");
            inboxBanner.Container = GameScenes.Child(inboxBanner.gameObject, "Container");
            inboxBanner.NoSaleGap = GameScenes.Child(inboxBanner.gameObject, "NoSaleGap");
            inboxBanner.SalesBanner = GameScenes.Add<UISalesBanner>(inboxBanner.gameObject, "SalesBanner");
            title = GameScenes.Add<Text>(inboxBanner.gameObject, "Title");
            GameScenes.Set(inboxBanner.SalesBanner, "m_textTitle", title);
            GameScenes.Set(inboxBanner.SalesBanner, "m_image", GameScenes.Add<Image>(inboxBanner.gameObject, "Image"));
            inboxBanner.gameObject.SetActive(true);
            return inboxBanner;
        }

        [Fact]
        public void LimitedTimeEventsSales()
        {
            Assert.True(Harness.Boot());
            CardStoreScreen.CompleteNUF();
            CardStore store = CardStoreScreen.Open();
            ShowSaleBanner banner = Screen<ShowSaleBanner>("CardSaleBanner");
            GameObject bannerArt = GameScenes.Child(banner.gameObject, "Banner");
            Text timer = GameScenes.Add<Text>(banner.gameObject, "Timer");
            GameScenes.Set(banner, "m_banner", bannerArt);
            GameScenes.Set(banner, "m_timerText", timer);
            GameScenes.Set(banner, "m_bannerType", ShowSaleBanner.BannerType.CardSale);
            banner.gameObject.SetActive(true);
            Text title;
            SalesBannerPopulator inboxBanner = InboxBanner(out title);
            Engine.RunFrame();
            // The daily card tab opens first; the player taps the packs tab.
            Assert.True(store.DailyPackNode.activeSelf);
            store.ShowDefaultPackTab();
            Assert.False(bannerArt.activeSelf);
            Assert.True(store.DefaultPremiumPackNode.activeSelf);

            Post(Inbox.PCubedMessageType.PCubedCardSaleAnnouncement, "sale", "cards", "{\"Energy_StorePCCost\": 250}");
            Harness.PassMinutes(5.5f);
            Assert.True(LTEManager.Instance.IsCardSaleActive);
            // The sale pack replaces the default premium pack; the tunable is overridden; the banners show.
            Assert.True(store.SalePremiumPackNode.activeSelf);
            Assert.False(store.DefaultPremiumPackNode.activeSelf);
            Assert.Equal(250, (int)RemoteConfigManager.Instance.ConfigGame.Energy_StorePCCost);
            Assert.True(bannerArt.activeSelf);
            Assert.False(string.IsNullOrEmpty(timer.text));
            Assert.True(inboxBanner.Container.activeSelf);
            Assert.False(inboxBanner.NoSaleGap.activeSelf);
            Assert.Equal("ID_SALE_TITLE", title.text);

            // Two server days later the sale has ended: prices, tunables and banners are back.
            Harness.ServerClockForward(TimeSpan.FromDays(2));
            Assert.False(LTEManager.Instance.IsCardSaleActive);
            Assert.True(store.DefaultPremiumPackNode.activeSelf);
            Assert.False(store.SalePremiumPackNode.activeSelf);
            Assert.Equal(500, (int)RemoteConfigManager.Instance.ConfigGame.Energy_StorePCCost);
            Assert.False(bannerArt.activeSelf);
            Assert.False(inboxBanner.Container.activeSelf);
        }

        [Fact]
        public void EventOverridesOutliveAConfigReloadAndEndWithTheEvent()
        {
            Assert.True(Harness.Boot());
            PlayerProfile.MonsterArray[0].Unlock();
            int max = PlayerProfile.Energy.Max;
            Text title;
            SalesBannerPopulator inboxBanner = InboxBanner(out title);

            Post(Inbox.PCubedMessageType.PCubedEventAnnouncement, "event", "Halloween", "{\"Energy_BaseMaxEnergy\": 300, \"NoSuchField\": 1}");
            Harness.PassMinutes(5.5f);
            Assert.Equal("Halloween", LTEManager.Instance.LTEventName);
            Assert.Equal(300, PlayerProfile.Energy.Max);
            // The inbox banner shows the event in the shipped default banner's colours; the league keeps its name.
            Assert.True(inboxBanner.Container.activeSelf);
            Assert.Equal("ID_SALE_TITLE", title.text);
            Assert.Equal(Color.white, title.color);
            Assert.Equal("ID_LEAGUE_BRONZE", Leagues.GetLeagueName(1));

            // A gated screen refreshes the services: the payload's config object is loaded anew, the override stays.
            Harness.PassMinutes(5.5f);
            MCTPCubedManager.PCubedRefreshServices();
            Engine.RunFrames(3);
            Assert.Equal(300, (int)RemoteConfigManager.Instance.ConfigGame.Energy_BaseMaxEnergy);
            Assert.Equal(300, PlayerProfile.Energy.Max);

            Harness.ServerClockForward(TimeSpan.FromDays(2));
            Assert.Null(LTEManager.Instance.LTEventName);
            Assert.Equal(max, PlayerProfile.Energy.Max);
            Assert.False(inboxBanner.Container.activeSelf);
            Assert.Equal("ID_LEAGUE_BRONZE", Leagues.GetLeagueName(1));
        }

        [Fact]
        public void IAPSaleSellsThePackAtItsSalePriceWhileItRuns()
        {
            IAPProductPurchase purchase = Job34IAPTests.BootWithStore();
            CardStoreScreen.CompleteNUF();
            IAPProductPopulator pack = purchase.GetComponent<IAPProductPopulator>();
            Assert.Equal(4.99f.ToString("C"), pack.NonSalePriceText.text);

            // The served catalogue holds the pack's sale entry; the sale names its store id.
            Post(Inbox.PCubedMessageType.PCubedSaleAnnouncement, "sale", "{\"name\": \"Spring\", \"productIdentifiers\": [\"pc.small.sale\"]}", "");
            Harness.PassMinutes(5.5f);
            Assert.True(LTEManager.Instance.IsIAPSaleActive);
            Assert.True(pack.SalesContainer.activeSelf);
            Assert.Equal(2.99f.ToString("C"), pack.SaleDiscountedPriceText.text);
            Assert.Equal(4.99f.ToString("C"), pack.SaleRegularPriceText.text);

            Harness.ServerClockForward(TimeSpan.FromDays(2));
            Assert.False(pack.SalesContainer.activeSelf);
            Assert.True(pack.NonSalesContainer.activeSelf);
        }

        /// <summary>The server runs two overlapping events that set the same price: each end leaves the right price in force.</summary>
        [Fact]
        public void TwoEventsOverridingOneTunableEachRestoreInTurn()
        {
            Assert.True(Harness.Boot());
            // A one-day event and a three-day event both set the energy store price; the later one applies last.
            Post(Inbox.PCubedMessageType.PCubedEventAnnouncement, "event", "Halloween", "{\"Energy_StorePCCost\": 250}", 1);
            Post(Inbox.PCubedMessageType.PCubedEventAnnouncement, "event", "Winter", "{\"Energy_StorePCCost\": 300}", 3);
            Harness.PassMinutes(5.5f);
            Assert.Equal("Winter", LTEManager.Instance.LTEventName);
            Assert.Equal(300, (int)RemoteConfigManager.Instance.ConfigGame.Energy_StorePCCost);

            // The one-day event ends first: the running event's price stays.
            Harness.ServerClockForward(TimeSpan.FromDays(2));
            Assert.Equal(300, (int)RemoteConfigManager.Instance.ConfigGame.Energy_StorePCCost);

            // Both have ended: the price is the served one again.
            Harness.ServerClockForward(TimeSpan.FromDays(2));
            Assert.Null(LTEManager.Instance.LTEventName);
            Assert.Equal(500, (int)RemoteConfigManager.Instance.ConfigGame.Energy_StorePCCost);
        }

        [Fact]
        public void SalesWaitForTheTutorialButEventsDoNot()
        {
            Assert.True(Harness.Boot());
            Post(Inbox.PCubedMessageType.PCubedCardSaleAnnouncement, "sale", "cards", "");
            Post(Inbox.PCubedMessageType.PCubedCardOfferAnnouncement, "cardPack", 4L, "");
            Post(Inbox.PCubedMessageType.PCubedEventAnnouncement, "event", "Spring", "");
            Harness.PassMinutes(5.5f);
            Assert.False(LTEManager.Instance.IsCardSaleActive);
            Assert.False(LTEManager.Instance.IsLTCardOfferActive);
            Assert.Equal("Spring", LTEManager.Instance.LTEventName);
            Assert.Same(LTEManager.Instance.LTEventMessage, LTEManager.Instance.InboxBannerMessage);
        }
    }
}
