using MelriLor.Core.Storage;
using Profile;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 5: the profile is made from its defaults, saved by the autosave, kept across a restart and reset by the button.
    /// </summary>
    [Collection("Engine")]
    public class Job05ProfileTests
    {
        [Fact]
        public void ProfileLoadSaveReset()
        {
            Harness.Fresh();
            GameObject options = new GameObject("Options");
            ResetProfileButton reset = options.AddComponent<ResetProfileButton>();

            // First run: nothing stored, so the defaults are written.
            reset.OnResetProfileClicked();
            Assert.Equal(1000, PlayerProfile.Tokens.Current);
            Assert.Equal(100, PlayerProfile.Currency.Current);
            Assert.Equal(12, PlayerProfile.AttackCards.Deck.Count);
            Assert.Equal(12, PlayerProfile.DefenseCards.Deck.Count);
            Assert.Equal((int)Data.MonsterID.Ferocious, PlayerProfile.CurrentMonsterIndex);
            Assert.Equal(ProfileNUF.NUFStep.ChooseMonster, PlayerProfile.NUF.CurrentStep);

            // Play changes the profile; going to the background saves it to disk.
            Assert.True(PlayerProfile.Tokens.Spend(300));
            PlayerProfile.AttackCards.Inventory.AddCard(27);
            Engine.SendApplicationPause(true);

            // Restart: storage is read back from its file and the profile loads it.
            KeyValueStorage.Reload();
            PlayerProfile.Load();
            Assert.Equal(700, PlayerProfile.Tokens.Current);
            Assert.Contains(27, PlayerProfile.AttackCards.Inventory.Cards);
            Assert.Equal((int)Data.MonsterID.Ferocious, PlayerProfile.CurrentMonsterIndex);

            // The reset button brings the defaults back and loads the Loading level.
            reset.OnResetProfileClicked();
            Engine.RunFrames(2);
            Assert.Equal(1000, PlayerProfile.Tokens.Current);
            Assert.DoesNotContain(27, PlayerProfile.AttackCards.Inventory.Cards);
            Assert.Equal("Loading", Application.loadedLevelName);
        }

        [Fact]
        public void OlderProfileVersionIsUpgradedAndKept()
        {
            Harness.Fresh();
            PlayerProfile.Reset();
            PlayerProfile.Tokens.Increase(50);
            PlayerProfile.Save();

            KeyValueStorage.SetValue("VERSION", (int)ProfileComponent.ProfileConstants.version_1_0_1);
            PlayerProfile.Load();
            PlayerProfile.Save();

            Assert.Equal(1050, PlayerProfile.Tokens.Current);
            Assert.Equal((int)ProfileComponent.ProfileConstants.version_1_0_2, (int)KeyValueStorage.GetValue("VERSION", -1));
        }
    }
}
