using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using Profile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 31: the name field (InputToAlias) cleans what is typed, the done button stores it in the
    /// profile and sends it to the server, and the labels showing the alias follow.
    /// </summary>
    [Collection("Engine")]
    public class Job31PlayerNameTests
    {
        private InputField m_field;
        private Button m_done;
        private Text m_label;
        private int m_failures;

        /// <summary>The InputName popup as the scene holds it: the field with its text, the done button and a label using the alias.</summary>
        private InputToAlias NameScreen()
        {
            GameObject screen = new GameObject("InputName");
            screen.SetActive(false);
            m_field = screen.AddComponent<InputField>();
            m_field.textComponent = new GameObject("Text").AddComponent<Text>();
            InputToAlias input = screen.AddComponent<InputToAlias>();
            input.UserText = m_field.textComponent;
            input.SetToAlias = true;
            input.OnEndInputSuccess = new UnityEngine.Events.UnityEvent();
            input.OnEndInputFailure = new UnityEngine.Events.UnityEvent();
            input.OnEndInputFailure.AddListener(() => m_failures++);
            m_field.onValueChange.AddPersistentListener(input.OnInputChanged);
            m_done = new GameObject("Done").AddComponent<Button>();
            m_done.onClick.AddPersistentListener(input.EndInput);
            input.DoneButton = m_done;
            m_label = new GameObject("Alias").AddComponent<Text>();
            m_label.gameObject.AddComponent<UsePlayerAlias>();
            screen.SetActive(true);
            return input;
        }

        [Fact]
        public void PlayerName()
        {
            Assert.True(Harness.Boot());
            NameScreen();
            m_field.text = "Rex-the 2nd!";
            Assert.Equal("REXTHE 2ND", m_field.text);
            Assert.True(m_done.interactable);

            m_done.OnPointerClick(null);
            Assert.Equal("REXTHE 2ND", PlayerProfile.PCubed.Alias);
            Assert.Equal("REXTHE 2ND", m_label.text);
            Assert.True(Engine.RunUntil(() => !PlayerProfile.PCubed.AliasDirty, 300));
            Assert.Equal("REXTHE 2ND", CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser.Alias);
            Assert.Equal(0, m_failures);
        }

        [Fact]
        public void ANameWithNothingLeftIsRefused()
        {
            Assert.True(Harness.Boot());
            NameScreen();
            m_field.text = "#!?";
            Assert.Equal(string.Empty, m_field.text);
            Assert.False(m_done.interactable);
            m_field.text = "   ";
            Assert.False(m_done.interactable);

            // The done button is off; the flow's own call to EndInput reports the failure and keeps no name.
            m_done.OnPointerClick(null);
            m_field.GetComponent<InputToAlias>().EndInput();
            Assert.Equal(1, m_failures);
            Assert.True(string.IsNullOrEmpty(PlayerProfile.PCubed.Alias));
        }

        [Fact]
        public void TheServerKeepsAShorterNameAndTheProfileTakesIt()
        {
            Assert.True(Harness.Boot());
            UserAlias.Instance.SetAlias("a very long monster name");
            Assert.True(Engine.RunUntil(() => !PlayerProfile.PCubed.AliasDirty, 300));
            Assert.Equal("A VERY LONG MONS", PlayerProfile.PCubed.Alias);
            Assert.Equal("A VERY LONG MONS", UserAlias.Instance.GetAlias());
        }
    }
}
