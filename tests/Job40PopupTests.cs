using MelriLor.Core;
using Profile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The MainMenu scene's popup objects (built by the start), found by tag as the game finds them.
    /// </summary>
    internal static class PopupScene
    {
        /// <summary>The object tagged ErrorPopup.</summary>
        public static ErrorMessage ErrorPopup()
        {
            return GameObject.FindGameObjectWithTag("ErrorPopup").GetComponent<ErrorMessage>();
        }

        /// <summary>The object tagged InputShield's Image.</summary>
        public static Image InputShield()
        {
            return GameObject.FindGameObjectWithTag("InputShield").GetComponent<Image>();
        }

        /// <summary>The error text shown.</summary>
        public static string Text(ErrorMessage popup)
        {
            return popup.ErrorText.GetComponent<Text>().text;
        }
    }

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
            ErrorMessage popup = PopupScene.ErrorPopup();
            Animator animator = popup.GetComponent<Animator>();

            PopupHandler.ShowLoadingPopup();
            Assert.True(popup.LoadingSpinner.activeSelf);
            Assert.False(popup.ErrorText.activeSelf);
            Assert.True(animator.IsTriggerSet("error.enter"));

            int closed = 0;
            PopupHandler.ShowErrorMessage(ErrorType.UserBanned, () => closed++);
            Assert.Equal("5005: This account is banned.", PopupScene.Text(popup));
            Assert.Equal("Error", popup.HeaderText.GetComponent<Text>().text);
            Assert.True(popup.PCubedID.activeSelf);
            Assert.False(popup.LoadingSpinner.activeSelf);
            popup.OnExitError();
            Assert.Equal(1, closed);

            // An info message has no code; while suppressed it waits.
            popup.Suppressed = true;
            PopupHandler.ShowErrorMessage(ErrorType.NetworkStateOffline);
            Engine.RunFrames(2);
            Assert.Equal("5005: This account is banned.", PopupScene.Text(popup));
            popup.Suppressed = false;
            Engine.RunFrames(2);
            Assert.Equal("You are offline.", PopupScene.Text(popup));
            Assert.False(popup.PCubedID.activeSelf);
        }

        [Fact]
        public void GateContinuesOnlineOnly()
        {
            Assert.True(Harness.Boot());
            Animator ui = GameObject.FindGameObjectWithTag("UIRoot").GetComponent<Animator>();
            GateOnPCubedServices gate = new GameObject("Gate").AddComponent<GateOnPCubedServices>();
            gate.TriggersIfSuccess.Add("leaderboards.enter");
            gate.EventOnSuccess = new UnityEngine.Events.UnityEvent();
            int passed = 0;
            gate.EventOnSuccess.AddListener(() => passed++);
            gate.IgnoreNUF = true;
            gate.Gate();
            Assert.Equal(1, passed);
            Assert.True(ui.IsTriggerSet("leaderboards.enter"));

            // Offline (the server never answers): the gate waits, then tells why.
            Harness.Fresh();
            Start.GameScenes.Server.ServerAvailable = false;
            Assert.False(Start.GameScenes.Boot(3000));
            ErrorMessage popup = PopupScene.ErrorPopup();
            gate = new GameObject("Gate").AddComponent<GateOnPCubedServices>();
            gate.IgnoreNUF = true;
            gate.EventOnSuccess = new UnityEngine.Events.UnityEvent();
            passed = 0;
            gate.EventOnSuccess.AddListener(() => passed++);
            Engine.RunFrame();
            gate.Gate();
            Assert.True(popup.LoadingSpinner.activeSelf);
            Engine.RunFrames(29 * 30);
            Assert.Equal("", PopupScene.Text(popup) ?? "");
            Engine.RunFrames(2 * 30);
            Assert.Equal("6006: The online service failed.", PopupScene.Text(popup));
            Assert.Equal(0, passed);
        }
    }
}
