/*
 * Checks the rate prompt, the options buttons, the credits list and the Android back key. The rate
 * test sets RateGameUpsell's text fields by name. It shows the prompt first when it is not due,
 * then after five games and a won match, and checks that rating opens the link and ends the
 * upsell. CreditsListed builds a scroll view from line prefabs and reads the text of each created
 * line, with a dash for prefabs that have no Text. BackKeyHandled presses Escape with the input
 * shield up, then down, then with no window left.
 */
using System.Linq;
using MelriLor.Core;
using Profile;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 39: the rate prompt and option links open their URLs; credits are listed; the back key is handled.
    /// </summary>
    [Collection("Engine")]
    public class Job39OptionsTests
    {
        [Fact]
        public void RateGameAndOptionLinks()
        {
            Assert.True(Harness.Boot());
            GameObject popup = GameScenes.Child(SceneParts.UI.PopupsOverFrame.gameObject, "RateGame", false);
            RateGameUpsell rate = popup.AddComponent<RateGameUpsell>();
            // The four Text fields are set by name, each on a child named after its field, so the
            // title can be found below.
            foreach (string field in new[] { "m_rateGameTitle", "m_textBody01", "m_textBody02", "m_buttonText" })
            {
                GameScenes.Set(rate, field, GameScenes.Add<Text>(popup, field));
            }
            Text title = popup.transform.Find("m_rateGameTitle").GetComponent<Text>();

            // Not before enough games, nor after a loss: the caller goes on at once.
            int closed = 0;
            // When the prompt is not due, Show calls the callback at once and leaves the popup
            // hidden.
            RateGameUpsell.Show(() => closed++);
            Assert.Equal(1, closed);
            Assert.False(popup.activeSelf);

            PlayerProfile.Session.TotalGamesPlayed = 5;
            // Five games played with the counters updated, plus a won match, make the prompt due.
            PlayerProfile.Session.UpdateUpsellCounters();
            PersistentObjectComponent<MatchResults>.Instance.FinishMatch(true);
            RateGameUpsell.Show(() => closed++);
            Assert.True(popup.activeSelf);
            Assert.Equal("Enjoying the game?", title.text);
            // Rating opens the game's link, records that the player accepted, stops further
            // upsells and calls the waiting callback, which brings closed to 2.
            rate.RateGame();
            Assert.Equal("http://l.games.example/play/mct", Engine.LastOpenedUrl);
            Assert.True(PlayerProfile.Session.RateGameAccepted);
            Assert.False(PlayerProfile.Session.ShowRateGameUpSell);
            Assert.Equal(2, closed);

            // Options: online-only buttons follow the connection; support opens mail.
            GameObject options = new GameObject("Options");
            // The object stays inactive until the button lists are set, so activation applies
            // them.
            options.SetActive(false);
            OptionsButtons buttons = options.AddComponent<OptionsButtons>();
            Button moreGames = new GameObject("MoreGames").AddComponent<Button>();
            buttons.OnlineOnlyButtons = new[] { moreGames };
            buttons.IOSOnlyButtons = new[] { new GameObject("GameCenter") };
            options.SetActive(true);
            Assert.True(moreGames.interactable);
            // The iOS-only object is hidden on Android.
            Assert.False(buttons.IOSOnlyButtons[0].activeSelf);
            // The online-only buttons follow each network state change while the options are
            // active.
            NetworkState.SetCurrentState(NetworkState.Status.Offline);
            Assert.False(moreGames.interactable);
            NetworkState.SetCurrentState(NetworkState.Status.Online);
            Assert.True(moreGames.interactable);
            buttons.SupportOnClick();
            Assert.Equal("mailto:support@games.example", Engine.LastOpenedUrl);
        }

        [Fact]
        public void CreditsListed()
        {
            Assert.True(Harness.Boot());
            GameObject screen = new GameObject("Credits");
            screen.SetActive(false);
            ScrollRect scroll = screen.AddComponent<ScrollRect>();
            scroll.content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
            // The 2000-unit tall content leaves room to scroll; at a ScrollSpeed of 100, a single
            // frame already moves the view below the top.
            scroll.content.sizeDelta = new Vector2(100, 2000);
            Credits credits = screen.AddComponent<Credits>();
            credits.ScrollSpeed = 100;
            credits.TitlePrefab = Line("Title", true);
            credits.EntryPrefab = Line("Entry", true);
            // The Space, Header and Footer prefabs have no Text, so their lines read as a dash.
            credits.SpacePrefab = Line("Space", false);
            credits.HeaderPrefab = Line("Header", false);
            credits.FooterPrefab = Line("Footer", false);
            screen.SetActive(true);
            // One frame builds the lines and starts the scroll.
            Engine.RunFrame();

            // The content's children are read in order, and GetComponentInChildren returns null
            // for the lines that have no Text.
            string[] lines = Enumerable.Range(0, scroll.content.childCount)
                .Select(i => scroll.content.GetChild(i).GetComponentInChildren<Text>())
                .Select(t => t == null ? "-" : t.text).ToArray();
            // The three dashes are the lines without text; the other lines come from the Title and
            // Entry prefabs.
            Assert.Equal(new[] { "-", "Monster Card Battles", "Made by the game team", "-",
                "Copyright the game's maker.\nAll rights reserved.", "Version 1.0.2", "-" }, lines);
            // A value below 1 means the view has scrolled down from the top.
            Assert.True(scroll.verticalNormalizedPosition < 1f);
        }

        private static GameObject Line(string name, bool text)
        {
            // The prefab gets a Text child only when text is true.
            GameObject prefab = Engine.NewPrefab(name);
            if (text)
            {
                GameScenes.Add<Text>(prefab, "Text");
            }
            return prefab;
        }

        [Fact]
        public void BackKeyHandled()
        {
            Assert.True(Harness.Boot());
            Image shield = SceneParts.InputShield();
            GameObject close = new GameObject("CloseButton");
            int clicks = 0;
            close.AddComponent<Button>().onClick.AddListener(() => clicks++);
            close.AddComponent<AndroidBackButtonListener>();

            // Refused while the input shield is up; the listener stays.
            shield.enabled = true;
            // While the shield is enabled the key is refused, and the listener stays for the next
            // press.
            Input.PressKey(KeyCode.Escape);
            Engine.RunFrame();
            Assert.Equal(0, clicks);

            shield.enabled = false;
            Input.PressKey(KeyCode.Escape);
            Engine.RunFrame();
            Assert.Equal(1, clicks);

            // No window left: on the Start screen the app goes to the background.
            AndroidJavaObject.Calls.Clear();
            // Clicks staying at 1 shows the listener was used up by the earlier press, and the
            // Start screen then moves the app to the background through Java.
            Input.PressKey(KeyCode.Escape);
            Engine.RunFrame();
            Assert.Equal(1, clicks);
            Assert.Contains(AndroidJavaObject.Calls, c => c.EndsWith(".moveTaskToBack"));
        }
    }
}
