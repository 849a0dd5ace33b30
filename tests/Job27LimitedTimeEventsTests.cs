using System;
using System.Collections.Generic;
using System.Reflection;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using Profile;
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
        /// <summary>An LTE message as the live-ops tool posts it to every player, lasting a day.</summary>
        private static void Post(Inbox.PCubedMessageType type, string key, object value, string config)
        {
            LocalServer.Current.PostAppMessage(new Dictionary<string, object>
            {
                { "MessageType", (long)type },
                { "Version", (long)Inbox.PCubedMessageType.PCubedMessageTypeVersion },
                { "title", "ID_SALE_TITLE" },
                { "text", "ID_SALE_TEXT" },
                { "image_url", "" },
                { key, value },
                { "config", config },
            }, 1);
        }

        /// <summary>Five and a half minutes of play: the message receiver's timer fetches the messages again.</summary>
        private static void PlayMinutes()
        {
            float step = Engine.FrameStep;
            Engine.FrameStep = 10f;
            Engine.RunFrames(33);
            Engine.FrameStep = step;
            Engine.RunFrames(3);
        }

        /// <summary>Moves the server's clock on and lets the client learn it.</summary>
        private static void ServerDaysLater(int days)
        {
            LocalServer.ClockOffset = TimeSpan.FromDays(days);
            CoreObjectManager.ServiceManager.GetService<TimeService>().Synchronise();
            Engine.RunFrames(3);
        }

        private static T Screen<T>(string name) where T : Component
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            go.transform.SetParent(GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRoot>().Scenes, false);
            return go.AddComponent<T>();
        }

        private static GameObject Child(Component parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        [Fact]
        public void LimitedTimeEventsSales()
        {
            Assert.True(Harness.Boot());
            CardStoreScreen.CompleteNUF();
            CardStore store = CardStoreScreen.Open();
            ShowSaleBanner banner = Screen<ShowSaleBanner>("CardSaleBanner");
            GameObject bannerArt = Child(banner, "Banner");
            Text timer = Child(banner, "Timer").AddComponent<Text>();
            Set(banner, "m_banner", bannerArt);
            Set(banner, "m_timerText", timer);
            Set(banner, "m_bannerType", ShowSaleBanner.BannerType.CardSale);
            banner.gameObject.SetActive(true);
            SalesBannerPopulator inboxBanner = Screen<SalesBannerPopulator>("InboxBanner");
            inboxBanner.Container = Child(inboxBanner, "Container");
            inboxBanner.NoSaleGap = Child(inboxBanner, "NoSaleGap");
            inboxBanner.SalesBanner = Child(inboxBanner, "SalesBanner").AddComponent<UISalesBanner>();
            Text title = Child(inboxBanner, "Title").AddComponent<Text>();
            Set(inboxBanner.SalesBanner, "m_textTitle", title);
            Set(inboxBanner.SalesBanner, "m_image", Child(inboxBanner, "Image").AddComponent<Image>());
            inboxBanner.gameObject.SetActive(true);
            Engine.RunFrame();
            // The daily card tab opens first; the player taps the packs tab.
            Assert.True(store.DailyPackNode.activeSelf);
            store.ShowDefaultPackTab();
            Assert.False(bannerArt.activeSelf);
            Assert.True(store.DefaultPremiumPackNode.activeSelf);

            Post(Inbox.PCubedMessageType.PCubedCardSaleAnnouncement, "sale", "cards", "{\"Energy_StorePCCost\": 250}");
            PlayMinutes();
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
            ServerDaysLater(2);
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

            Post(Inbox.PCubedMessageType.PCubedEventAnnouncement, "event", "Halloween", "{\"Energy_BaseMaxEnergy\": 300, \"NoSuchField\": 1}");
            PlayMinutes();
            Assert.Equal("Halloween", LTEManager.Instance.LTEventName);
            Assert.Equal(300, PlayerProfile.Energy.Max);

            // A gated screen refreshes the services: the payload's config object is loaded anew, the override stays.
            PlayMinutes();
            MCTPCubedManager.PCubedRefreshServices();
            Engine.RunFrames(3);
            Assert.Equal(300, (int)RemoteConfigManager.Instance.ConfigGame.Energy_BaseMaxEnergy);
            Assert.Equal(300, PlayerProfile.Energy.Max);

            ServerDaysLater(2);
            Assert.Null(LTEManager.Instance.LTEventName);
            Assert.Equal(max, PlayerProfile.Energy.Max);
        }

        [Fact]
        public void SalesWaitForTheTutorialButEventsDoNot()
        {
            Assert.True(Harness.Boot());
            Post(Inbox.PCubedMessageType.PCubedCardSaleAnnouncement, "sale", "cards", "");
            Post(Inbox.PCubedMessageType.PCubedCardOfferAnnouncement, "cardPack", 4L, "");
            Post(Inbox.PCubedMessageType.PCubedEventAnnouncement, "event", "Spring", "");
            PlayMinutes();
            Assert.False(LTEManager.Instance.IsCardSaleActive);
            Assert.False(LTEManager.Instance.IsLTCardOfferActive);
            Assert.Equal("Spring", LTEManager.Instance.LTEventName);
            Assert.Same(LTEManager.Instance.LTEventMessage, LTEManager.Instance.InboxBannerMessage);
        }
    }
}
