/*
 * Builds card UI prefabs and a feeding screen in code, then checks that feeding cards to the
 * monster changes the player's profile. CardScreens assembles each card from a populator, a
 * UIProfileCard, a Draggable and a Toggle, then gives a CardContainer its grid and prefabs; Card
 * looks up a shown card by id and deck flag. The feeding tests boot the harness and build the
 * screen with Screen. They drag a card, then call FeedCard, ConfirmFeedCard or CancelFeedCard. The
 * asserts then check inventory, deck, monster XP, animator triggers and what survives a save and
 * reload. All tests share the global PlayerProfile and run in the "Engine" collection.
 */
using System.Linq;
using MelriLor.Core.Storage;
using Profile;
using Start;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The card screens' parts as their scene and prefabs hold them, built in code (jobs 14 and 16).
    /// </summary>
    internal static class CardScreens
    {
        /// <summary>The UI card prefab: populator, UIProfileCard (Holdable), Draggable and Toggle.</summary>
        public static GameObject CardPrefab(bool attack)
        {
            GameObject card = Engine.NewPrefab(attack ? "AttackCard" : "DefenseCard");
            // The cast gives both branches of the conditional the common CardPopulator type, so
            // one variable holds either populator.
            CardPopulator pop = attack ? (CardPopulator)card.AddComponent<AttackCardPopulator>() : card.AddComponent<DefenseCardPopulator>();
            // Every rarity and element slot of the library gets an empty RarityImages rather than
            // null.
            CardGraphicsLibrary lib = ScriptableObject.CreateInstance<CardGraphicsLibrary>();
            lib.BronzeImages = new CardGraphicsLibrary.RarityImages();
            lib.SilverImages = new CardGraphicsLibrary.RarityImages();
            lib.GoldImages = new CardGraphicsLibrary.RarityImages();
            lib.DiamondImages = new CardGraphicsLibrary.RarityImages();
            lib.RedElement = new CardGraphicsLibrary.RarityImages();
            lib.YellowElement = new CardGraphicsLibrary.RarityImages();
            lib.BlueElement = new CardGraphicsLibrary.RarityImages();
            lib.GreenElement = new CardGraphicsLibrary.RarityImages();
            pop.CardGraphicsLibrary = lib;
            pop.IsUICard = true;
            pop.FlavourImage = GameScenes.Add<Image>(card, "Flavour");
            pop.RarityImage = GameScenes.Add<Image>(card, "Rarity");
            pop.ElementImage = GameScenes.Add<Image>(card, "Element");
            // The "New" badge child exists but starts hidden.
            pop.NewImage = GameScenes.Child(card, "New");
            pop.NewImage.SetActive(false);
            pop.NameText = GameScenes.Add<Text>(card, "Name");
            pop.DamageText = GameScenes.Add<Text>(card, "Damage");
            pop.CardSkillImage = SkillIcon(card, "PlaySkill");
            pop.HandSkillImage = SkillIcon(card, "HandSkill");
            UIProfileCard ui = card.AddComponent<UIProfileCard>();
            // No Holdable is added explicitly, so this lookup depends on the UIProfileCard added
            // just above being or bringing one; if none is found, the next line throws.
            Holdable hold = card.GetComponent<Holdable>();
            // Each event gets a fresh, listener-free UnityEvent instead of staying null.
            hold.OnTapped = new UnityEvent();
            hold.OnHeld = new UnityEvent();
            hold.OnReleased = new UnityEvent();
            hold.OnFuriousTap = new UnityEvent();
            ui.OnSelected = new UnityEvent();
            ui.OnDeselected = new UnityEvent();
            ui.CanSelect = true;
            ui.ShowDisabled = GameScenes.Child(card, "Disabled");
            Draggable drag = card.AddComponent<Draggable>();
            drag.OnDragStarted = new UnityEvent();
            drag.OnDragStopped = new UnityEvent();
            card.AddComponent<Toggle>();
            return card;
        }

        /// <summary>
        /// Builds the chain card → VisualContent child named by name → "Node" child → "Icon" Image,
        /// and returns that innermost Image. For example, SkillIcon(card, "PlaySkill") yields the
        /// Icon under PlaySkill/Node.
        /// </summary>
        private static Image SkillIcon(GameObject card, string name)
        {
            VisualContent content = GameScenes.Add<VisualContent>(card, name);
            content.Node = GameScenes.Child(content.gameObject, "Node");
            return GameScenes.Add<Image>(content.Node, "Icon");
        }

        /// <summary>Gives a CardContainer its grid and card prefabs.</summary>
        public static GameObject Fill(CardContainer container, CardContainerType type)
        {
            GameObject grid = new GameObject("Grid", typeof(RectTransform));
            // Passing false keeps the grid's local layout rather than its world position when it
            // is reparented under the container.
            grid.transform.SetParent(container.transform, false);
            // Six columns and four rows of 100-unit cells: 24 cards a page.
            ((RectTransform)grid.transform).sizeDelta = new Vector2(600, 400);
            grid.AddComponent<GridLayoutGroup>();
            // Each container member is set by its name through GameScenes.Set, and fresh card
            // prefabs are built for every container filled.
            GameScenes.Set(container, "ContainerObject", grid);
            GameScenes.Set(container, "AttackCardPrefab", CardPrefab(true));
            GameScenes.Set(container, "DefenseCardPrefab", CardPrefab(false));
            GameScenes.Set(container, "OutlineCardPrefab", Engine.NewPrefab("Outline"));
            GameScenes.Set(container, "ContainerType", type);
            GameScenes.Set(container, "SelectableCards", type);
            return grid;
        }

        /// <summary>The first shown card of that id (and deck flag), as the player sees it.</summary>
        public static GameObject Card(GameObject grid, int cardId, bool inDeck)
        {
            // GetComponentsInChildren without true skips inactive cards, so only cards on show
            // count. First throws if no card matches, which fails the test at the lookup.
            return grid.GetComponentsInChildren<UIProfileCard>().First(c => c.CardInfo.CardId == cardId && c.CardInfo.IsInDeck == inDeck).gameObject;
        }
    }

    /// <summary>
    /// Job 14: feeding a card to the monster (FeedingCardContainer).
    /// </summary>
    [Collection("Engine")]
    public class Job14FeedingTests
    {
        /// <summary>
        /// The screen object stays inactive while it is wired, and Unity defers Awake and OnEnable
        /// on an inactive object. This way every added component sees its references set when the
        /// object is activated at the end. The grid comes back through the out parameter.
        /// </summary>
        private static FeedingCardContainer Screen(out GameObject grid)
        {
            GameObject screen = new GameObject("Feeding");
            screen.SetActive(false);
            FeedingCardContainer feeding = screen.AddComponent<FeedingCardContainer>();
            grid = CardScreens.Fill(feeding, CardContainerType.AttackInventory);
            // The controller below is given this same rondel, so the screen and the level-up
            // animation share one rondel.
            feeding.MonsterRondel = Job13MonsterLevelUpTests.Rondel(screen);
            GameObject levelUp = GameScenes.Child(screen, "LevelUp");
            // The level-up child is also kept inactive until LevelUpRondel is assigned, then
            // reactivated before the screen itself.
            levelUp.SetActive(false);
            feeding.LevelupController = levelUp.AddComponent<FeedingLevelupController>();
            feeding.LevelupController.LevelUpRondel = feeding.MonsterRondel;
            levelUp.SetActive(true);
            feeding.MilestoneCarrot = GameScenes.Add<Text>(screen, "Carrot");
            feeding.ButtonTrigger = screen.AddComponent<ButtonTrigger>();
            feeding.ExpBoostTemplate = Engine.NewPrefab("ExpBoost");
            screen.SetActive(true);
            return feeding;
        }

        /// <summary>The player drags the card onto the monster: the drop target calls FeedCard.</summary>
        private static void DragOnto(FeedingCardContainer feeding, GameObject card)
        {
            // Starts a drag on the card with a pointer event that has no EventSystem. FeedCard is
            // then called directly, as the drop target's listener would call it, without OnDrop or
            // OnEndDrag.
            card.GetComponent<Draggable>().OnBeginDrag(new PointerEventData(null));
            feeding.FeedCard();
        }

        [Fact]
        public void Job14_FeedAMonster()
        {
            Assert.True(Harness.Boot());
            GameObject grid;
            FeedingCardContainer feeding = Screen(out grid);
            // This is the baseline inventory size; the feed must lower it by exactly one.
            int inventory = PlayerProfile.AttackCards.Inventory.Count;

            // Card 0 is a bronze card; the inventory holds one copy (the deck another).
            DragOnto(feeding, CardScreens.Card(grid, 0, false));

            Assert.Equal(inventory - 1, PlayerProfile.AttackCards.Inventory.Count);
            Assert.DoesNotContain(0, PlayerProfile.AttackCards.Inventory.Cards);
            Assert.Contains(0, PlayerProfile.AttackCards.Deck.Cards);
            // A bronze card is worth 100 XP, and the rondel text shows the gain as "+100…".
            Assert.Equal(100, PlayerProfile.Monster.Exp);
            Assert.StartsWith("+100", feeding.MonsterRondel.Exp.text);
            // One frame lets the grid refresh, after which no inventory copy of card 0 is shown.
            Engine.RunFrame();
            Assert.DoesNotContain(grid.GetComponentsInChildren<UIProfileCard>(), c => c.CardInfo.CardId == 0 && !c.CardInfo.IsInDeck);

            // Flushing and reloading storage, then loading the profile again, proves the inventory
            // change and the XP were saved.
            KeyValueStorage.Flush();
            KeyValueStorage.Reload();
            PlayerProfile.Load();
            Assert.Equal(inventory - 1, PlayerProfile.AttackCards.Inventory.Count);
            Assert.Equal(100, PlayerProfile.Monster.Exp);
        }

        [Fact]
        public void GoldCardAsksForConfirmationOnceTheTutorialIsDone()
        {
            Assert.True(Harness.Boot());
            // Loads the tutorial state from 0L, which the test name ties to a finished tutorial;
            // the gold-card confirmation depends on that.
            PlayerProfile.NUF.LoadFromPrivateUserState(0L);
            GameObject grid;
            FeedingCardContainer feeding = Screen(out grid);
            // The confirmation popup is requested through a trigger on this Flow animator, so the
            // asserts read the trigger rather than a popup object.
            Animator ui = SceneParts.Flow;

            // Card 26 is gold: the first drop only asks; cancelling asks again next time.
            DragOnto(feeding, CardScreens.Card(grid, 26, false));
            Assert.True(ui.IsTriggerSet("feeding_confirmation.enter"));
            Assert.Contains(26, PlayerProfile.AttackCards.Inventory.Cards);
            Assert.Equal(0, PlayerProfile.Monster.Exp);
            feeding.CancelFeedCard();
            // Resetting the trigger makes the second IsTriggerSet check prove a fresh request, not
            // the leftover one.
            ui.ResetTrigger("feeding_confirmation.enter");
            DragOnto(feeding, CardScreens.Card(grid, 26, false));
            Assert.True(ui.IsTriggerSet("feeding_confirmation.enter"));

            feeding.ConfirmFeedCard();
            Assert.DoesNotContain(26, PlayerProfile.AttackCards.Inventory.Cards);
            // A confirmed gold card gives 500 XP and leaves the inventory.
            Assert.Equal(500, PlayerProfile.Monster.Exp);
        }

        [Fact]
        public void ExperienceBoostCardMultipliesTheXp()
        {
            Assert.True(Harness.Boot());
            // The card is added before the screen is built, so the grid shows it.
            PlayerProfile.AttackCards.Inventory.AddCard(28);
            GameObject grid;
            FeedingCardContainer feeding = Screen(out grid);

            // Card 28 is a bronze card with the ExperienceBoost skill: 100 XP times 3.
            DragOnto(feeding, CardScreens.Card(grid, 28, false));

            // 100 base XP × 3 = 300, which is enough for level 2. One ExpBoost instance appears
            // under the rondel's locator, and the level data is recorded in TemporaryRewards.
            Assert.Equal(300, PlayerProfile.Monster.Exp);
            Assert.Equal(2, PlayerProfile.Monster.Level);
            Assert.Equal(1, feeding.MonsterRondel.ExpBoostLocator.childCount);
            Assert.NotNull(PersistentObjectComponent<TemporaryRewards>.Instance.MonsterLevelData);
        }

        /// <summary>
        /// With the tutorial done, the player drops a gold card (26), is asked and confirms (the popup's confirm button
        /// calls ConfirmFeedCard) and it is fed; the next gold card dropped asks again.
        /// </summary>
        [Fact]
        public void EachGoldCardAsksAgainAfterAConfirmedFeed()
        {
            Assert.True(Harness.Boot());
            PlayerProfile.NUF.LoadFromPrivateUserState(0L);
            // A second copy of gold card 26 is added, so one copy is still in the inventory after
            // the first is fed.
            PlayerProfile.AttackCards.Inventory.AddCard(26);
            GameObject grid;
            FeedingCardContainer feeding = Screen(out grid);
            Animator ui = SceneParts.Flow;

            GameObject first = CardScreens.Card(grid, 26, false);
            DragOnto(feeding, first);
            Assert.True(ui.IsTriggerSet("feeding_confirmation.enter"));
            ui.ResetTrigger("feeding_confirmation.enter");
            feeding.ConfirmFeedCard();
            Assert.Equal(500, PlayerProfile.Monster.Exp);
            // One frame lets the grid drop the fed card, so the next lookup finds the remaining
            // copy.
            Engine.RunFrame();

            DragOnto(feeding, CardScreens.Card(grid, 26, false));
            Assert.True(ui.IsTriggerSet("feeding_confirmation.enter"), "The second gold card was fed without asking.");
            Assert.Contains(26, PlayerProfile.AttackCards.Inventory.Cards);
            // XP stays at 500, because the second card only asked for confirmation and was not
            // fed.
            Assert.Equal(500, PlayerProfile.Monster.Exp);
        }

        /// <summary>
        /// The monster is the drop target that feeds. A card let go elsewhere is not fed, a deck card (which can't be
        /// dragged) dragged onto the monster afterwards feeds nothing, and the first card dropped on it is fed.
        /// </summary>
        [Fact]
        public void DropOfACardThatIsNotBeingDraggedFeedsNothing()
        {
            Assert.True(Harness.Boot());
            GameObject grid;
            FeedingCardContainer feeding = Screen(out grid);
            // The monster becomes a real drop target whose OnDraggableDropped calls FeedCard, so
            // feeding here runs through OnDrop.
            DropTarget monster = feeding.MonsterRondel.gameObject.AddComponent<DropTarget>();
            monster.OnDraggableDropped = new UnityEvent();
            monster.OnDraggableDropped.AddListener(feeding.FeedCard);
            int inventory = PlayerProfile.AttackCards.Inventory.Count;
            PointerEventData pointer = new PointerEventData(null);

            Draggable letGo = CardScreens.Card(grid, 0, false).GetComponent<Draggable>();
            // The drag begins and ends with no drop, so nothing should be fed.
            letGo.OnBeginDrag(pointer);
            letGo.OnEndDrag(pointer);
            Draggable inDeck = CardScreens.Card(grid, 0, true).GetComponent<Draggable>();
            // The deck copy cannot be dragged, yet its drag events and a drop on the monster are
            // still sent.
            Assert.False(inDeck.CanDrag);
            inDeck.OnBeginDrag(pointer);
            monster.OnDrop(pointer);
            inDeck.OnEndDrag(pointer);

            // Neither the let-go card nor the deck card was fed: the inventory size is unchanged
            // and XP is still 0.
            Assert.Equal(inventory, PlayerProfile.AttackCards.Inventory.Count);
            Assert.Equal(0, PlayerProfile.Monster.Exp);

            // A full begin, drop and end sequence on an inventory card feeds exactly one card.
            letGo.OnBeginDrag(pointer);
            monster.OnDrop(pointer);
            letGo.OnEndDrag(pointer);
            Assert.Equal(inventory - 1, PlayerProfile.AttackCards.Inventory.Count);
        }
    }
}
