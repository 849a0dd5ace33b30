/*
 * Tests the defence deck screen: taking cards out, adding them, autobuild, and the attack and
 * defence tabs. Screen builds a CardManagementContainer inactive, lets CardScreens.Fill create the
 * deck and inventory card views, then activates it; taps go straight to each card's
 * Holdable.OnTapped. Deck edits show at once in the DeckCount text but reach
 * PlayerProfile.DefenseCards only when ExitScreen succeeds, which needs exactly 12 cards; after
 * that the tests also read the local server's public state. The ToggleCards test checks
 * interactable flags, sibling order and the reset to the first tab when the cards change.
 */
using System.Linq;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using Profile;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 16: deck management (CardManagementContainer, CardContainer, ToggleCards).
    /// </summary>
    [Collection("Engine")]
    public class Job16DeckManagementTests
    {
        private static CardManagementContainer Screen(out GameObject grid)
        {
            GameObject screen = new GameObject("DefenseDeckManagement");
            screen.SetActive(false);
            CardManagementContainer deck = screen.AddComponent<CardManagementContainer>();
            // The two container flags are OR-ed, so Fill builds card views for both the deck and
            // the inventory and returns the grid that holds them.
            grid = CardScreens.Fill(deck, CardContainerType.DefenseDeck | CardContainerType.DefenseInventory);
            GameScenes.Set(deck, "SelectableCards", CardContainerType.DefenseDeck);
            deck.DeckCount = GameScenes.Add<Text>(screen, "DeckCount");
            GameObject marker = GameScenes.Child(screen, "NewCards");
            // The marker is inactive while ShowIfNewCards is added and its target set, then
            // reactivated.
            marker.SetActive(false);
            deck.NewCardsMarker = marker.AddComponent<ShowIfNewCards>();
            deck.NewCardsMarker.GameObjectToShow = GameScenes.Child(marker, "Badge");
            marker.SetActive(true);
            deck.AutobuildButton = GameScenes.Add<Button>(screen, "Autobuild");
            deck.AutobuildButton.gameObject.AddComponent<Animator>();
            deck.DoneButton = GameScenes.Add<Button>(screen, "Done");
            deck.AddCardToDeckSFX = "SFX/UI/Cards/Add";
            deck.RemoveCardFromDeckSFX = "SFX/UI/Cards/Remove";
            screen.SetActive(true);
            return deck;
        }

        /// <summary>The player taps a card shown on the screen.</summary>
        private static void Tap(GameObject grid, int cardId, bool inDeck)
        {
            // inDeck picks the deck view or the collection view, since the same card id can appear
            // in both.
            CardScreens.Card(grid, cardId, inDeck).GetComponent<Holdable>().OnTapped.Invoke();
        }

        private static MCTPublicUserState ServerState()
        {
            // Decodes the public state the local server holds for the current user; each call
            // decodes again, so it reflects the latest upload.
            long me = CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser.PCubedID;
            MCTPublicUserState state = new MCTPublicUserState();
            state.Decode(LocalServer.Current.GetPublicState(me));
            return state;
        }

        [Fact]
        public void Job16_DeckManagement()
        {
            Assert.True(Harness.Boot());
            GameObject grid;
            CardManagementContainer deck = Screen(out grid);
            Animator ui = SceneParts.Flow;
            // The default deck starts full at 12 of 12.
            Assert.Equal("12/12", deck.DeckCount.text);

            // Take gold card 8 out: the screen cannot be left with 11 cards.
            Tap(grid, 8, true);
            // The removal shows in the count, but while there are only 11 cards Done is disabled,
            // ExitScreen refuses, and the profile deck still holds card 8.
            Assert.Equal("11/12", deck.DeckCount.text);
            Assert.False(deck.DoneButton.interactable);
            Assert.False(deck.ExitScreen("cityhub.enter"));
            Assert.Contains(8, PlayerProfile.DefenseCards.Deck.Cards);

            // Put diamond card 13 in from the collection, then leave.
            deck.ShowCardsAll();
            Tap(grid, 13, false);
            Assert.Equal("12/12", deck.DeckCount.text);
            Assert.True(deck.ExitScreen("cityhub.enter"));
            // Leaves frames for the screen change and the upload before the trigger and server
            // state are checked.
            Engine.RunFrames(5);

            Assert.True(ui.IsTriggerSet("cityhub.enter"));
            Assert.Contains(13, PlayerProfile.DefenseCards.Deck.Cards);
            Assert.DoesNotContain(8, PlayerProfile.DefenseCards.Deck.Cards);
            Assert.Contains(8, PlayerProfile.DefenseCards.Inventory.Cards);
            Assert.Equal(12, PlayerProfile.DefenseCards.Deck.Count);
            Assert.Contains(13, ServerState().DefenseCardsIDs);
            Assert.DoesNotContain(8, ServerState().DefenseCardsIDs);
        }

        [Fact]
        public void FullDeckAndSecondCopyAreRefused()
        {
            Assert.True(Harness.Boot());
            GameObject grid;
            CardManagementContainer deck = Screen(out grid);
            deck.ShowCardsAll();

            // A full deck takes no 13th card.
            Tap(grid, 13, false);
            Assert.False(CardScreens.Card(grid, 13, false).GetComponent<UIProfileCard>().CardInfo.IsInDeck);
            Assert.Equal("12/12", deck.DeckCount.text);

            // With room, the inventory's copy of card 1 is refused: the deck holds card 1 already.
            Tap(grid, 5, true);
            Tap(grid, 1, false);
            Assert.Equal("11/12", deck.DeckCount.text);
            Assert.False(deck.ExitScreen("cityhub.enter"));
        }

        [Fact]
        public void AutobuildTakesTheStrongestDistinctCards()
        {
            Assert.True(Harness.Boot());
            GameObject grid;
            CardManagementContainer deck = Screen(out grid);

            // Autobuild leaves a deck of 12, since ExitScreen accepts it.
            deck.Autobuild();
            Assert.True(deck.ExitScreen("cityhub.enter"));

            // Diamonds 13 and 27, golds 8-11 and the six silvers; no bronze, no copy.
            int[] expected = { 4, 5, 6, 7, 8, 9, 10, 11, 13, 17, 21, 27 };
            Assert.Equal(expected, PlayerProfile.DefenseCards.Deck.Cards.OrderBy(id => id).ToArray());
            // Every card not chosen stays in the inventory, including the second copy of card 1.
            Assert.Equal(new[] { 0, 1, 1, 2, 3 }, PlayerProfile.DefenseCards.Inventory.Cards.OrderBy(id => id).ToArray());
        }
    

        [Fact]
        public void ToggleCardsPutsTheChosenTabOnTopAndReturnsToTheFirstOnCardUpdates()
        {
            Assert.True(Harness.Boot());
            GameObject go = new GameObject("Tabs");
            // Inactive while the two buttons are assigned; on activation tab A is the selected
            // one.
            go.SetActive(false);
            ToggleCards tabs = go.AddComponent<ToggleCards>();
            tabs.ButtonA = GameScenes.Add<CanvasGroup>(go, "Attack");
            tabs.ButtonB = GameScenes.Add<CanvasGroup>(go, "Defense");
            go.SetActive(true);
            Assert.False(tabs.ButtonA.interactable);
            // Index 1 of two children is the last sibling, which Unity UI draws on top.
            Assert.Equal(1, tabs.ButtonA.transform.GetSiblingIndex());

            // Showing B swaps the roles: B becomes non-interactable and moves to the top, A
            // becomes tappable.
            tabs.ShowB();
            Assert.False(tabs.ButtonB.interactable);
            Assert.True(tabs.ButtonA.interactable);
            Assert.Equal(1, tabs.ButtonB.transform.GetSiblingIndex());

            // A cards-updated event returns the tabs to A, and B takes input again.
            PlayerProfile.DefenseCards.InvokeCardsUpdated();
            Assert.False(tabs.ButtonA.interactable);
            Assert.True(tabs.ButtonB.blocksRaycasts);
        }
    }
}
