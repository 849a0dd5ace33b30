/*
 * Builds the tutorial's flow parts in code and checks how they advance and save the profile's
 * tutorial step. Flow wires a popup, a finger prefab and two step definitions onto the UIRoot's
 * NUFUIFlowController. Buttons made by Button call NUFButtonTrigger.Advance when clicked. The
 * tests call OnEnterMainMenu, then run NUFScreenBehaviour.OnStateEnter as the animator would. They
 * tap buttons and read animator triggers, popup text, the profile's step and the step saved in
 * KeyValueStorage. Other tests walk the steps with AdvanceTo to check each step's profile changes,
 * and reload a stored step to see where it resumes. The helpers are internal so other test classes
 * can reuse them.
 */
using MelriLor.Core.Storage;
using Profile;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Step = Profile.ProfileNUF.NUFStep;

namespace Game.Tests
{
    /// <summary>
    /// Job 28: the tutorial's step definitions on the UIRoot, driven by NUFButtonTrigger taps and
    /// the screen state behaviours, advance the profile's NUF step; NUFProfileState changes the
    /// profile at each step.
    /// </summary>
    [Collection("Engine")]
    public class Job28NUFFlowTests
    {
        /// <summary>
        /// Each button gets an NUFButtonTrigger, and its click listener passes the button's own
        /// GameObject to Advance.
        /// </summary>
        internal static GameObject Button(Transform parent, string name)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            Button button = go.AddComponent<Button>();
            NUFButtonTrigger trigger = go.AddComponent<NUFButtonTrigger>();
            button.onClick.AddListener(() => trigger.Advance(go));
            return go;
        }

        /// <summary>A tap on a button (ignored by a disabled one).</summary>
        internal static void Tap(GameObject go)
        {
            go.GetComponent<Button>().OnPointerClick(null);
        }

        /// <summary>
        /// Builds one tutorial action with default popup and finger options and no trigger or
        /// hidden objects. Thanks to params, Action("Fight!", null) gets an empty EnabledButtons
        /// array.
        /// </summary>
        private static NUFAction Action(string text, GameObject callToAction, params GameObject[] enabled)
        {
            return new NUFAction
            {
                Text = text,
                CallToAction = callToAction,
                PopupOptions = new NUFPopup.PopupOptions(),
                PointyFingerOptions = new NUFPointyFinger.FingerOptions(),
                TriggerButtons = new GameObject[0],
                EnabledButtons = enabled,
                HiddenObjects = new GameObject[0],
            };
        }

        /// <summary>The UIRoot's flow controller as the scene holds it: popup, finger prefab, a screen with two buttons and the first two steps.</summary>
        internal static NUFUIFlowController Flow(out GameObject pick, out GameObject other)
        {
            // FindGameObjectWithTag only finds active objects, so the booted scene must already
            // hold an active UIRoot that carries the flow controller.
            GameObject root = GameObject.FindGameObjectWithTag("UIRoot");
            NUFUIFlowController flow = root.GetComponent<NUFUIFlowController>();
            GameObject popup = new GameObject("NUFPopup");
            popup.transform.SetParent(root.transform, false);
            NUFPopup nufPopup = popup.AddComponent<NUFPopup>();
            nufPopup.OnEnterTrigger = "nuf_popup.enter";
            nufPopup.OnExitTrigger = "nuf_popup.exit";
            flow.Popup = popup;
            flow.PointyFingerTemplate = Engine.NewPrefab("PointyFinger");
            // The finger template carries NUFPointyFinger, which is how the tests find a spawned
            // finger under the call-to-action button.
            flow.PointyFingerTemplate.AddComponent<NUFPointyFinger>();

            // Both steps use the same "Start" screen under UIRoot.Scenes.
            Transform screen = root.GetComponent<UIRoot>().Scenes.Find("Start");
            pick = Button(screen, "ChooseMonster");
            other = Button(screen, "Options");
            // In the first step, pick is the call to action and other stays enabled; any other
            // button on the screen is expected to be disabled.
            NUFStepDefinition choose = new NUFStepDefinition
            {
                NUFStep = Step.ChooseMonster,
                Screen = screen,
                Triggers = new[] { "nuf.choose_monster", "nuf_delayed.finger_in" },
                Actions = new[] { Action("Pick your monster", pick, other) },
            };
            // The second step has no call-to-action button and enables nothing.
            NUFStepDefinition goToBattle = new NUFStepDefinition
            {
                NUFStep = Step.GoToFirstBattle,
                Screen = screen,
                Triggers = new[] { "nuf.choose_monster", "nuf.first_battle" },
                Actions = new[] { Action("Fight!", null) },
            };
            // The order of this array is the order in which the flow holds the definitions.
            flow.Definitions = new[] { choose, goToBattle };
            return flow;
        }

        /// <summary>The step saved on disk.</summary>
        internal static Step SavedStep()
        {
            // Reloading reads the step from storage rather than from the profile in memory. The
            // stored "CS" value is cast to int and then to the step enum.
            KeyValueStorage.Reload();
            DictionaryValue saved;
            Assert.True(KeyValueStorage.TryGetKeyValue("NUF", out saved));
            return (Step)(int)saved["CS"];
        }

        [Fact]
        public void TutorialNUFFlow()
        {
            Assert.True(Harness.Boot());
            Assert.Equal(Step.ChooseMonster, PlayerProfile.NUF.CurrentStep);
            Assert.All(PlayerProfile.MonsterArray, m => Assert.False(m.IsOwned));
            GameObject pick, other;
            NUFUIFlowController flow = Flow(out pick, out other);
            Animator animator = flow.GetComponent<Animator>();
            NUFPopup popup = flow.Popup.GetComponent<NUFPopup>();
            Button screenButton = Button(pick.transform.parent, "Store").GetComponent<Button>();

            // The main menu replays the current step; the screen state's behaviour then enters the screen.
            flow.OnEnterMainMenu();
            Assert.True(animator.IsTriggerSet("nuf.choose_monster"));
            Assert.False(animator.IsTriggerSet("finger_in"));
            ScriptableObject.CreateInstance<NUFScreenBehaviour>().OnStateEnter(animator, default(AnimatorStateInfo), 0);
            Assert.True(animator.IsTriggerSet("finger_in"));
            Assert.True(popup.Visible);
            Assert.Equal("Pick your monster", popup.Text);
            // The Store button is not in the step's enabled list, so entering the step disables
            // it.
            Assert.False(screenButton.enabled);
            Assert.NotNull(pick.GetComponentInChildren<NUFPointyFinger>());

            // A tap elsewhere is ignored; the call to action ends the step and the profile moves on, saved.
            Tap(other);
            Assert.Equal(Step.ChooseMonster, PlayerProfile.NUF.CurrentStep);
            Tap(pick);
            Engine.RunFrame();
            Assert.Equal(Step.GoToFirstBattle, PlayerProfile.NUF.CurrentStep);
            Assert.Equal(Step.GoToFirstBattle, SavedStep());
            // other was enabled only by the first step; the second step enables nothing, so other
            // ends up disabled.
            Assert.False(other.GetComponent<Button>().enabled);
            Assert.Null(pick.GetComponentInChildren<NUFPointyFinger>());
            Assert.True(animator.IsTriggerSet("nuf.first_battle"));
            Assert.Equal("Fight!", popup.Text);
        }

        /// <summary>Advances the profile's tutorial to the step.</summary>
        internal static void AdvanceTo(Step step)
        {
            // Does nothing when the profile is already at or past the step.
            while (PlayerProfile.NUF.CurrentStep < step)
            {
                PlayerProfile.NUF.Advance();
            }
        }

        [Fact]
        public void EachStepBringsTheProfileIntoItsState()
        {
            Assert.True(Harness.Boot());
            AdvanceTo(Step.FirstBattle);
            Assert.Equal(50, NUFBattleSettingsManager.Instance.BattleSettings.ExperienceReward);

            // The gifts unlock the first monster and top the currencies up to a pack's price, no more.
            PlayerProfile.Currency.Spend(PlayerProfile.Currency.Current - 120);
            AdvanceTo(Step.GiftPremiumCardPack);
            Assert.True(PlayerProfile.MonsterArray[0].IsOwned);
            Assert.Equal(0, PlayerProfile.CurrentMonsterIndex);
            Assert.Equal(300, PlayerProfile.Currency.Current);
            PlayerProfile.Tokens.Spend(PlayerProfile.Tokens.Current - 150);
            AdvanceTo(Step.GiftRegularCardPack);
            Assert.Equal(400, PlayerProfile.Tokens.Current);
            Assert.Empty(PlayerProfile.DefenseCards.Deck.Cards);

            // Feeding: the monster starts again from level 1 with the XP of both tutorial battles.
            PlayerProfile.Monster.AddExperience(5000);
            AdvanceTo(Step.GoToFeeding1);
            Assert.Equal(1, PlayerProfile.Monster.Level);
            Assert.Equal(50 + 60, PlayerProfile.Monster.Exp);
            // With the inventory emptied, TeachFeeding leaves exactly card 4 in it.
            PlayerProfile.AttackCards.Inventory.CardArray = new int[0];
            AdvanceTo(Step.TeachFeeding);
            Assert.Equal(new[] { 4 }, PlayerProfile.AttackCards.Inventory.CardArray);

            AdvanceTo(Step.Complete);
            // Advancing past Complete still saves Complete.
            PlayerProfile.NUF.Advance();
            Assert.Equal(Step.Complete, SavedStep());
        }

        private static NUFPopup.PopupSection Section(GameObject popup, string name)
        {
            // Each section gets a CanvasGroup on its container, plus a button, button text and
            // info text.
            GameObject container = GameScenes.Child(popup, name, false);
            container.AddComponent<CanvasGroup>();
            return new NUFPopup.PopupSection
            {
                Container = container,
                Button = GameScenes.Child(container, "Button", false),
                ButtonText = GameScenes.Add<Text>(container, "ButtonText"),
                InfoText = GameScenes.Add<Text>(container, "InfoText"),
            };
        }

        /// <summary>A step's popup set to the right, with a button: its animation fills it, and the text and button show in the side section.</summary>
        [Fact]
        public void RightPopupShowsItsTextAndButton()
        {
            Assert.True(Harness.Boot());
            GameObject pick, other;
            NUFUIFlowController flow = Flow(out pick, out other);
            NUFPopup popup = flow.Popup.GetComponent<NUFPopup>();
            popup.Left = Section(flow.Popup, "Left");
            popup.PCGift = Section(flow.Popup, "PCGift");
            popup.ElementalChart = Section(flow.Popup, "ElementalChart");
            popup.Darkenator = (RectTransform)GameScenes.Child(flow.Popup, "Darkenator", false).transform;
            popup.MainTransform = (RectTransform)GameScenes.Child(flow.Popup, "Main").transform;
            // These popup options belong to the first action of the first step, so changing them
            // here alters what OnEnterMainMenu shows.
            NUFPopup.PopupOptions options = flow.Definitions[0].Actions[0].PopupOptions;
            options.Direction = NUFPopup.PopupDirection.Right;
            options.Button = "OK";

            flow.OnEnterMainMenu();
            ScriptableObject.CreateInstance<NUFScreenBehaviour>().OnStateEnter(flow.GetComponent<Animator>(), default(AnimatorStateInfo), 0);
            // The asserts expect the popup animation start to fill the Left section with the
            // action's text and the "OK" button, and to show the darkening overlay.
            flow.OnPopupAnimationStart();

            Assert.True(popup.Left.Container.activeSelf);
            Assert.Equal("Pick your monster", popup.Left.InfoText.text);
            Assert.True(popup.Left.Button.activeSelf);
            Assert.Equal("OK", popup.Left.ButtonText.text);
            Assert.True(popup.Darkenator.gameObject.activeSelf);
        }

        /// <summary>
        /// Each row pairs a saved step with the step the profile resumes at. For example, saved 99
        /// comes back as Complete.
        /// </summary>
        [Theory]
        [InlineData(Step.FirstBattleResults, Step.FirstBattle)]
        [InlineData(Step.ReceiveRegularCardPack, Step.InputName)]
        [InlineData(Step.TeachFeeding, Step.GoToFeeding2)]
        [InlineData((Step)99, Step.Complete)]
        public void ASavedStepResumesWhereItCanStartAgain(Step saved, Step resumed)
        {
            Harness.Fresh();
            System.Collections.Generic.Dictionary<string, Value> nuf = new System.Collections.Generic.Dictionary<string, Value>();
            nuf["CS"] = (int)saved;
            // Every tutorial event flag is stored as false, so only the saved "CS" value decides
            // where the tutorial resumes.
            for (int i = 0; i < PlayerProfile.NUF.NUFEvents.Count; i++)
            {
                nuf["EV" + i] = false;
            }
            KeyValueStorage.SetDictionary("NUF", nuf);
            PlayerProfile.NUF.Load();
            Assert.Equal(resumed, PlayerProfile.NUF.CurrentStep);
        }
    }
}
