/*
 * Makes one round trip between the menu and a battle through the scene loader, after checking that
 * boot chose high-res quality with async loading. The Battle object appears while the level name
 * is still Loading, and then the Loading object goes away. Returning to the menu counts the game,
 * sets the menu's return triggers and, a few frames later, the profile sync trigger.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 4: the menu's battle state loads Loading then Battle, the way back loads the menu, which counts the game.
    /// </summary>
    [Collection("Engine")]
    public class Job04SceneTransitionTests
    {
        [Fact]
        public void LoadingBattleAndBack()
        {
            Assert.True(Harness.Boot());
            DeviceQualityManager quality = PersistentObjectComponent<DeviceQualityManager>.Instance;
            Assert.True(quality.IsHighRes && quality.UseAsyncLoading);
            Assert.Equal(DeviceQuality.HighResQuality, QualitySettings.names[QualitySettings.GetQualityLevel()]);
            int played = Profile.PlayerProfile.Session.TotalGamesPlayed;
            Animator ui = SceneParts.Flow;

            // Calls OnStateEnter directly, with a default state info and layer 0, instead of going
            // through the animator. The next assertion shows the loader is marked as in battle
            // before any frame runs.
            new LoadBattleBehaviour().OnStateEnter(ui, new AnimatorStateInfo(), 0);
            Assert.True(SceneLoaderMemory.IsInBattle());
            Assert.True(Engine.RunUntil(() => GameObject.Find("Battle") != null, 200));
            Assert.Equal("Loading", Application.loadedLevelName);
            // While Loading is up, the menu's UIRoot is gone.
            Assert.Null(GameObject.FindGameObjectWithTag("UIRoot"));
            Assert.True(Engine.RunUntil(() => GameObject.Find("Loading") == null, 200));

            SceneLoaderMemory.LoadMainMenuScreen();
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "MainMenu", 200));
            Engine.RunFrame();
            Assert.Null(GameObject.Find("Battle"));
            // Read before entering the battle, so exactly one game is counted for the round trip.
            Assert.Equal(played + 1, Profile.PlayerProfile.Session.TotalGamesPlayed);
            Assert.Equal(1, Profile.PlayerProfile.Session.GamesThisSession);
            // Read again now that the menu has loaded, rather than reusing the reference taken
            // before the battle.
            ui = SceneParts.Flow;
            Assert.True(ui.IsTriggerSet("battle.jumptomenu"));
            Assert.True(Object.FindObjectOfType<OnEnterMainMenu>().CameFromResults);
            // After 0.1 s the profile sync runs; before the tutorial ends it completes at once.
            Engine.RunFrames(5);
            Assert.True(ui.IsTriggerSet("sync_complete"));
        }
    }
}
