using System;
using System.Linq;
using MelriLor.PCubed;
using Profile;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The player's part in the Battle level the start builds: a match picked as the matchmaking screen
    /// picks it, the battle entered as the game enters it (the menu's battle state, Loading, then
    /// Battle), then frames with the player's card choices and mini-game taps.
    /// </summary>
    internal class BattleStage
    {
        public GameObject Root;
        public BattleController Controller;
        public GameContext Context;
        public InteractionsManager Interactions;
        public MegazonePointManager Megazone;

        /// <summary>The player's tap on a running mini-game: true taps it (default: at once).</summary>
        public Func<InteractionComponent, bool> Tap = i => true;

        private BattleController.State m_lastState;

        /// <summary>An opponent on the server (a copy of the player's city at level 1), chosen as the match as the matchmaking screen does.</summary>
        public static long PickOpponent(int cityHealth)
        {
            MCTPublicUserState city = new MCTPublicUserState();
            city.SetValuesFromProfile();
            city.CityLevel = 1;
            city.CityHealth = cityHealth;
            long opponent = LocalServer.Current.AddUser("RIVAL", city.ToString(), PlayerProfile.Level.Health);
            MatchingService service = CoreObjectManager.ServiceManager.GetService<MatchingService>();
            bool found = false;
            service.FindMatches(OnlineState.Instance.CurrentLeaderboardName, PlayerProfile.Level.Health, (e, rank, score) => found = true);
            Assert.True(Engine.RunUntil(() => found, 300));
            CurrentMatch.Instance.SetCurrentMatch(service.CurrentMatches.First(m => m.OpponentID == opponent));
            Assert.True(Engine.RunUntil(() => CurrentMatch.Instance.OpponentUserState != null, 300));
            return opponent;
        }

        /// <summary>
        /// Enters the Battle level from the menu's battle state (LoadBattleBehaviour, then Loading); adjust
        /// sets serialized fields of the scene's objects before they wake, as a scene would hold them;
        /// onItsOwn opens the level alone instead, as when it is played without the menu.
        /// </summary>
        public static BattleStage Enter(Action<GameObject> adjust = null, bool onItsOwn = false)
        {
            if (adjust != null)
            {
                Application.RegisterLevel("Battle", () =>
                {
                    GameObject scene = GameScenes.BuildBattleScene();
                    adjust(scene);
                    scene.SetActive(true);
                });
            }
            if (onItsOwn)
            {
                Application.LoadLevel("Battle");
            }
            else
            {
                new LoadBattleBehaviour().OnStateEnter(SceneParts.Flow, new AnimatorStateInfo(), 0);
            }
            Assert.True(Engine.RunUntil(() => GameObject.Find("Battle") != null, 200));
            BattleStage s = new BattleStage();
            s.Root = GameObject.Find("Battle");
            s.Context = GameContext.Instance;
            s.Controller = s.Context.Controller;
            s.Interactions = s.Context.InteractionsManager;
            s.Megazone = s.Context.MegazonePointManager;
            return s;
        }

        /// <summary>
        /// Runs frames until the condition holds; the player chooses (choose) on entering the monster's
        /// choice and taps a running mini-game when Tap says so.
        /// </summary>
        public bool Play(Func<bool> until, Action<BattleStage> choose, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (until())
                {
                    return true;
                }
                BattleController.State state = Controller.CurrentState;
                if (state == BattleController.State.MonsterSelectAction && state != m_lastState)
                {
                    choose(this);
                }
                m_lastState = state;
                if (Interactions.InteractionObjects.Any(g => g.IsActive && !g.IsComplete && Tap(g)))
                {
                    Input.PressMouseButton(0);
                }
                Engine.RunFrame();
            }
            return until();
        }
    }
}
