/*
 * Tests of the post-tutorial tips build the controller by hand on the scene's UIRoot and stand in
 * for the animator by calling state behaviours' OnStateEnter or OnStateExit directly. Controller
 * must run first in each test, since it sets m_ok and m_store, which the taps and interactable
 * checks use. Each tip's end is checked three ways: the popup hides, the Store button is
 * interactable again, and the event flag is set in the profile and read back from KeyValueStorage.
 */
using MelriLor.Core.Storage;
using MelriLor.Notifications;
using Profile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Event = Profile.ProfileNUF.NUFEvent;

namespace Game.Tests
{
    /// <summary>
    /// Job 30: after the tutorial, NUFEventController on the UIRoot shows each tip once, when the
    /// animator's state behaviours report the screen; finishing a tip sets its flag and saves.
    /// </summary>
    [Collection("Engine")]
    public class Job30NUFEventTests
    {
        /// <summary>
        /// Both are set by Controller; m_store is the only globally disabled button, so its
        /// interactable state shows whether the controller is holding buttons.
        /// </summary>
        private GameObject m_ok;
        private Button m_store;

        /// <summary>The UIRoot's event controller as the scene holds it: popups, the city hub, one tip per event given.</summary>
        private NUFEventController Controller(params Event[] events)
        {
            GameObject root = GameObject.FindGameObjectWithTag("UIRoot");
            // The city hub is the UIRoot scene named "Start"; the Store button and every tip's
            // screen hang under it.
            GameObject hub = root.GetComponent<UIRoot>().Scenes.Find("Start").gameObject;
            m_store = new GameObject("Store").AddComponent<Button>();
            m_store.transform.SetParent(hub.transform, false);
            root.GetComponent<NUFUIFlowController>().GloballyDisabledButtons = new[] { m_store };

            NUFEventController controller = root.AddComponent<NUFEventController>();
            GameObject popup = new GameObject("NUFPopup");
            popup.transform.SetParent(root.transform, false);
            popup.AddComponent<NUFPopup>();
            m_ok = Job28NUFFlowTests.Button(popup.transform, "OK");

            controller.CityHub = hub;
            controller.NUFPopup = popup;
            // The Facebook popup is the same object as the NUF popup, so any Facebook upsell would
            // show in the one popup the tests watch.
            controller.FacebookPopup = popup;
            // One definition per event in argument order, each with one OK tip whose text is "Tip
            // " plus the enum name, e.g. TeachEnergy gives "Tip TeachEnergy".
            controller.Definitions = new NUFEventStepDefinition[events.Length];
            for (int i = 0; i < events.Length; i++)
            {
                NUFAction tip = new NUFAction
                {
                    Text = "Tip " + events[i],
                    PopupOptions = new NUFPopup.PopupOptions { Button = "OK" },
                    PointyFingerOptions = new NUFPointyFinger.FingerOptions(),
                    TriggerButtons = new GameObject[0],
                    EnabledButtons = new GameObject[0],
                    HiddenObjects = new GameObject[0],
                };
                controller.Definitions[i] = new NUFEventStepDefinition { Event = events[i], Screen = hub.transform, Actions = new[] { tip } };
            }
            return controller;
        }

        private static void Enter<T>(NUFEventController controller) where T : StateMachineBehaviour
        {
            // A fresh behaviour gets the Animator on the controller's object, default state info
            // and layer 0, as if the animator had entered that state.
            ScriptableObject.CreateInstance<T>().OnStateEnter(controller.GetComponent<Animator>(), default(AnimatorStateInfo), 0);
        }

        private static bool SavedFlag(Event nufEvent)
        {
            // Reloading first makes the flag come from stored data rather than from the in-memory
            // profile.
            KeyValueStorage.Reload();
            DictionaryValue saved;
            KeyValueStorage.TryGetKeyValue("NUF", out saved);
            // The key is "EV" followed by the event's integer value.
            return (bool)saved["EV" + (int)nufEvent];
        }

        [Fact]
        public void TutorialEventTips()
        {
            Assert.True(Harness.Boot());
            // The argument is a bit mask of seen events, as the next test's shift shows; 0 marks
            // no tip as seen.
            PlayerProfile.NUF.LoadFromPrivateUserState(0L);
            NUFEventController controller = Controller(Event.TeachEnergy);
            NUFPopup popup = controller.NUFPopup.GetComponent<NUFPopup>();

            // The energy popup's state shows the tip once; the globally disabled buttons are held while it shows.
            Enter<NUFEnergyPopupBehaviour>(controller);
            Assert.True(popup.Visible);
            Assert.Equal("Tip TeachEnergy", popup.Text);
            Assert.False(m_store.interactable);

            // Its button ends the tip: the flag is set and saved, the buttons are free again.
            Job28NUFFlowTests.Tap(m_ok);
            Assert.False(popup.Visible);
            Assert.True(m_store.interactable);
            Assert.True(PlayerProfile.NUF.NUFEvents[Event.TeachEnergy]);
            Assert.True(SavedFlag(Event.TeachEnergy));
            // With the flag set, entering the same state again shows nothing.
            Enter<NUFEnergyPopupBehaviour>(controller);
            Assert.False(popup.Visible);
        }

        [Fact]
        public void CityHubTipsComeInTurnAndNotUnderTheStore()
        {
            Assert.True(Harness.Boot());
            // Only the bit at TeachTournamentsMatchmaking's enum value is set; both events under
            // test start unseen.
            PlayerProfile.NUF.LoadFromPrivateUserState((long)(1 << (int)Event.TeachTournamentsMatchmaking));
            NUFEventController controller = Controller(Event.TeachBattleReport, Event.EnablePushNotifications);
            NUFPopup popup = controller.NUFPopup.GetComponent<NUFPopup>();
            BattleReportManager reports = PersistentObjectComponent<BattleReportManager>.Instance;
            int pushRequests = PushNotifications.Instance.RegisterRequests;

            // While the card store counts as visible, entering the hub shows no tip.
            controller.CardStoreVisible = true;
            Enter<NUFCityHubBehaviour>(controller);
            Assert.False(popup.Visible);

            // Leaving the store enters the hub: the example battle report is queued and its tip shown.
            ScriptableObject.CreateInstance<NUFCardStoreExitBehaviour>().OnStateExit(controller.GetComponent<Animator>(), default(AnimatorStateInfo), 0);
            Assert.Equal("Tip TeachBattleReport", popup.Text);
            Assert.Equal("RIVAL", Assert.Single(reports.BattleReports).PlayerAlias);
            // Push registration has not run yet; it comes with its own tip on the next hub visit.
            Assert.Equal(pushRequests, PushNotifications.Instance.RegisterRequests);
            Job28NUFFlowTests.Tap(m_ok);

            // Next visit: push notifications are registered.
            Enter<NUFCityHubBehaviour>(controller);
            Assert.Equal("Tip EnablePushNotifications", popup.Text);
            // Showing the push tip makes exactly one registration request.
            Assert.Equal(pushRequests + 1, PushNotifications.Instance.RegisterRequests);
            Job28NUFFlowTests.Tap(m_ok);
            Assert.True(SavedFlag(Event.TeachBattleReport));
            Assert.True(SavedFlag(Event.EnablePushNotifications));
            Assert.False(controller.ShowFacebookUpsell);
        }

        [Fact]
        public void AServerErrorHidesTheTournamentTipUnfinished()
        {
            Assert.True(Harness.Boot());
            PlayerProfile.NUF.LoadFromPrivateUserState(0L);
            NUFEventController controller = Controller(Event.TeachTournamentsMultiplayerHub);
            NUFPopup popup = controller.NUFPopup.GetComponent<NUFPopup>();

            Enter<NUFMultiplayerHubBehaviour>(controller);
            Assert.True(popup.Visible);
            // The server-error state closes the open tip and frees the held buttons, but leaves
            // its flag unset.
            Enter<NUFPCubedErrorBehaviour>(controller);
            Assert.False(popup.Visible);
            Assert.True(m_store.interactable);
            Assert.False(PlayerProfile.NUF.NUFEvents[Event.TeachTournamentsMultiplayerHub]);
        }
    }
}
