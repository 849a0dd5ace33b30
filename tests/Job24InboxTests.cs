/*
 * Tests the inbox: messages sent to the player on the local server, or posted for all users, are
 * fetched by InboxManager's poll, shown by an InboxPopulator on a hand-built screen, applied and
 * marked read. BootAndSend boots, stores the player's id in m_id, runs each sender with that id
 * and then passes time beyond the poll, so every test starts with its messages already fetched.
 * Other tests check that a gift gives nothing when the server refuses, that newer-versioned or
 * incomplete messages are dropped, and that expired ones leave.
 */
using System;
using System.Linq;
using Inbox;
using MelriLor.PCubed;
using Profile;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 24: inbox messages fetched from the server, shown, applied and marked read.
    /// </summary>
    [Collection("Engine")]
    public class Job24InboxTests
    {
        /// <summary>
        /// The player's id, set by BootAndSend and used both to send messages and to read the
        /// server's copies back.
        /// </summary>
        private long m_id;

        private void BootAndSend(params Action<long>[] send)
        {
            Assert.True(Harness.Boot());
            m_id = PlayerProfile.PCubed.PCubedID;
            foreach (Action<long> s in send)
            {
                s(m_id);
            }
            // The 5-minute poll fetches them.
            Harness.PassMinutes(6);
        }

        private static void EnergyGift(long to)
        {
            LocalServer.Current.SendMessage(to, Harness.Message(PCubedMessageType.PCubedEnergyReward, "Name", "BUDDY"), 7);
        }

        /// <summary>
        /// The id is unused because the announcement is posted as an app-wide message; the
        /// parameter only lets it be passed as an Action&lt;long&gt;.
        /// </summary>
        private static void News(long to)
        {
            LocalServer.Current.PostAppMessage(Harness.Message(PCubedMessageType.PCubedAppAnnouncement, "title", "ID_NEWS", "text", "ID_NEWS_BODY"), 7);
        }

        private static GameMessage Find(GameMessageType type)
        {
            // Null when no message of the type is held, which the tests use to check that a
            // message was dropped or removed.
            return InboxManager.Instance.GameMessages.FirstOrDefault(m => m.Type == type);
        }

        private static GameObject EntryTemplate(string name)
        {
            GameObject template = Engine.NewPrefab(name);
            UIInboxEntry entry = template.AddComponent<UIInboxEntry>();
            // The entry's title and button texts are children named Title and Button; the inbox
            // test reads a title back by that name.
            GameScenes.Set(entry, "m_titleText", GameScenes.Add<Text>(template, "Title"));
            GameScenes.Set(entry, "m_buttonText", GameScenes.Add<Text>(template, "Button"));
            return template;
        }

        /// <summary>The inbox screen as the scene holds it: the list, its spinner and "no messages" text.</summary>
        private static InboxPopulator Screen()
        {
            // The screen stays inactive until the populator's fields are set and is activated at
            // the end, so its enable-time work sees them.
            GameObject screen = GameScenes.Child(SceneParts.UI.Scenes.gameObject, "Inbox", false);
            InboxPopulator populator = GameScenes.Add<InboxPopulator>(screen, "List");
            populator.LoadingSpinner = GameScenes.Child(screen, "Spinner", false);
            populator.LoadingSpinner.AddComponent<Animator>();
            populator.NoMessagesText = GameScenes.Child(screen, "NoMessages", false);
            populator.DefaultUITemplate = EntryTemplate("Default");
            populator.NoButtonUITemplate = EntryTemplate("NoButton");
            // An empty colour table rather than null.
            populator.GameMessageColors = new GameMessageColor[0];
            screen.SetActive(true);
            return populator;
        }

        [Fact]
        public void Inbox()
        {
            BootAndSend(EnergyGift, News);
            int tokens = PlayerProfile.Tokens.Current;

            InboxPopulator inbox = Screen();
            // The hidden tournament announcement gets no entry; the gift, the news and the local Facebook invitation do.
            Assert.Equal(3, inbox.transform.childCount);
            // All three shown messages count as unread before any is pressed.
            Assert.Equal(3, InboxManager.Instance.NumUnreadMessages());
            // In the inbox's order: announcements first, then gifts.
            UIInboxEntry news = inbox.transform.Find("message_00").GetComponent<UIInboxEntry>();
            Assert.Equal("ID_NEWS", news.transform.Find("Title").GetComponent<Text>().text);

            // The gift is claimed: tokens once the server has it read.
            UIInboxEntry gift = inbox.transform.Find("message_01").GetComponent<UIInboxEntry>();
            gift.OnButtonPress();
            Engine.RunFrames(5);
            // The gift is worth 400 tokens, granted only after the server marks it read, after
            // which the server holds no messages for the player.
            Assert.Equal(tokens + 400, PlayerProfile.Tokens.Current);
            Assert.Empty(LocalServer.Current.GetMessages(m_id));

            // The news is read: kept read in the profile across the next fetch.
            news.OnButtonPress();
            Engine.RunFrames(2);
            // A further poll after the news is read; the gift and the news must both be gone from
            // the held messages, leaving one unread message.
            Harness.PassMinutes(6);
            Assert.Null(Find(GameMessageType.EnergyReward));
            Assert.Null(Find(GameMessageType.AppAnnouncement));
            Assert.Equal(1, InboxManager.Instance.NumUnreadMessages());
        }

        [Fact]
        public void GiftGivesNoTokensWithoutServerRead()
        {
            BootAndSend(EnergyGift);
            int tokens = PlayerProfile.Tokens.Current;
            // From here the local server answers the player's requests with an error, so the read
            // the gift waits for cannot succeed.
            LocalServer.Current.SetBanned(m_id, true);

            Find(GameMessageType.EnergyReward).ApplyEffect();
            Engine.RunFrames(5);

            Assert.Equal(tokens, PlayerProfile.Tokens.Current);
        }

        [Fact]
        public void UnknownNewerOrIncompleteMessagesAreIgnored()
        {
            BootAndSend(to =>
            {
                var newer = Harness.Message(PCubedMessageType.PCubedAppAnnouncement, "title", "ID_NEWS");
                // Setting Version to 4 on an otherwise valid announcement is enough for it to be
                // dropped.
                newer["Version"] = 4L;
                LocalServer.Current.SendMessage(to, newer, 7);
                // A customer support message carrying only an Effect value is dropped too.
                LocalServer.Current.SendMessage(to, Harness.Message(PCubedMessageType.PCubedCustomerSupport, "Effect", 1L), 7);
                // A valid gift in the same fetch shows the poll itself worked.
                EnergyGift(to);
            });

            Assert.NotNull(Find(GameMessageType.EnergyReward));
            Assert.Null(Find(GameMessageType.AppAnnouncement));
            Assert.Null(Find(GameMessageType.CustomerSupport));
        }

        [Fact]
        public void ExpiredMessagesLeaveTheInbox()
        {
            BootAndSend(EnergyGift);
            Assert.NotNull(Find(GameMessageType.EnergyReward));

            // Eight days on the server clock, after which the gift sent at boot must be gone.
            Harness.ServerClockForward(TimeSpan.FromDays(8));
            Engine.RunFrames(2);

            Assert.Null(Find(GameMessageType.EnergyReward));
        }
    }
}
