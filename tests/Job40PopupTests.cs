/*
 * Checks the error popup's loading, error and info states, and the gate that waits for online
 * services. ErrorTextAndCodeShown shows the loading spinner, then an error with its code and close
 * callback. It then shows an info message that waits while the popup is suppressed.
 * GateContinuesOnlineOnly first runs GateOnPCubedServices online, where it sets its animator
 * trigger and event at once. It then runs the gate after an offline boot, where it shows the
 * spinner and reports the failure only after about thirty seconds.
 */
using MelriLor.Core;
using Profile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 40: errors shown with their text and code; the online gate waits for online.
    /// </summary>
    [Collection("Engine")]
    public class Job40PopupTests
    {
        [Fact]
        public void ErrorTextAndCodeShown()
        {
            Assert.True(Harness.Boot());
            ErrorMessage popup = SceneParts.ErrorPopup();
            Animator animator = popup.GetComponent<Animator>();

            PopupHandler.ShowLoadingPopup();
            Assert.True(popup.LoadingSpinner.activeSelf);
            Assert.False(popup.ErrorText.activeSelf);
            // Showing the popup sets the error.enter trigger on its animator.
            Assert.True(animator.IsTriggerSet("error.enter"));

            int closed = 0;
            PopupHandler.ShowErrorMessage(ErrorType.UserBanned, () => closed++);
            // An error puts its code before the message and shows the PCubedID object, while the
            // spinner is hidden.
            Assert.Equal("5005: This account is banned.", SceneParts.ErrorText(popup));
            Assert.Equal("Error", popup.HeaderText.GetComponent<Text>().text);
            Assert.True(popup.PCubedID.activeSelf);
            Assert.False(popup.LoadingSpinner.activeSelf);
            // OnExitError runs the callback that was passed with the error.
            popup.OnExitError();
            Assert.Equal(1, closed);

            // An info message has no code; while suppressed it waits.
            popup.Suppressed = true;
            // While the popup is suppressed the new message waits and the old text stays; the new
            // text appears within two frames of lifting the suppression.
            PopupHandler.ShowErrorMessage(ErrorType.NetworkStateOffline);
            Engine.RunFrames(2);
            Assert.Equal("5005: This account is banned.", SceneParts.ErrorText(popup));
            popup.Suppressed = false;
            Engine.RunFrames(2);
            Assert.Equal("You are offline.", SceneParts.ErrorText(popup));
            // The info message has no code, so PCubedID is hidden.
            Assert.False(popup.PCubedID.activeSelf);
        }

        [Fact]
        public void GateContinuesOnlineOnly()
        {
            Assert.True(Harness.Boot());
            Animator ui = SceneParts.Flow;
            GateOnPCubedServices gate = new GameObject("Gate").AddComponent<GateOnPCubedServices>();
            // This trigger is set on the Flow animator when the gate passes.
            gate.TriggersIfSuccess.Add("leaderboards.enter");
            gate.EventOnSuccess = new UnityEngine.Events.UnityEvent();
            int passed = 0;
            gate.EventOnSuccess.AddListener(() => passed++);
            gate.IgnoreNUF = true;
            // Online after boot, Gate passes within the same call.
            gate.Gate();
            Assert.Equal(1, passed);
            Assert.True(ui.IsTriggerSet("leaderboards.enter"));

            // Offline (the server never answers): the gate waits, then tells why.
            Assert.False(Harness.BootOffline());
            ErrorMessage popup = SceneParts.ErrorPopup();
            gate = new GameObject("Gate").AddComponent<GateOnPCubedServices>();
            gate.IgnoreNUF = true;
            gate.EventOnSuccess = new UnityEngine.Events.UnityEvent();
            passed = 0;
            gate.EventOnSuccess.AddListener(() => passed++);
            Engine.RunFrame();
            gate.Gate();
            Assert.True(popup.LoadingSpinner.activeSelf);
            // This is 29 seconds at 30 frames each, and there is no error text yet.
            Engine.RunFrames(29 * 30);
            Assert.Equal("", SceneParts.ErrorText(popup) ?? "");
            // Two more seconds bring the total past 30, when the 6006 error shows and the success
            // event still has not run.
            Engine.RunFrames(2 * 30);
            Assert.Equal("6006: The online service failed.", SceneParts.ErrorText(popup));
            Assert.Equal(0, passed);
        }
    }
}
