using System;
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// Plays the engine's part for the Battle level's animation clips: at the start of each frame
    /// (FixedUpdate, before the scripts' updates) it raises, once per state entry, the events the
    /// clips raise at the end of the battle's states (HUD in and out,
    /// card selected, discard, attack, hp shake, mini-game intro and outro, game over), and those of
    /// the megazone and results clips when their triggers are set. The player's input is not here.
    /// </summary>
    public class BattleAnimationEvents : MonoBehaviour
    {
        private readonly HashSet<string> m_raised = new HashSet<string>();
        private readonly HashSet<object> m_handled = new HashSet<object>();
        private readonly Dictionary<string, int> m_health = new Dictionary<string, int>();
        private readonly Dictionary<Animator, int> m_triggersSeen = new Dictionary<Animator, int>();
        private BattleController.State m_lastState;
        private GameContext m_context;
        private BattleResults m_results;

        private void Start()
        {
            m_context = GameContext.Instance;
            m_results = GetComponentInChildren<BattleResults>(true);
        }

        private void FixedUpdate()
        {
            GameContext context = m_context;
            BattleController c = context.Controller;
            BattleController.State state = c.CurrentState;
            if (state != m_lastState)
            {
                m_raised.Clear();
                m_lastState = state;
            }
            Shake(context);
            Clips(context);
            switch (state)
            {
                case BattleController.State.Intro:
                    if (Waiting(c.SignalWatcher, "OnHUDIntroAnimationFinished"))
                    {
                        Once("hud", c.OnHUDIntroAnimationFinished);
                    }
                    break;
                case BattleController.State.MonsterActivateHandSkills:
                    HandSkillEvents(context.AttackDeck);
                    break;
                case BattleController.State.CityActivateHandSkills:
                    HandSkillEvents(context.DefenseDeck);
                    break;
                case BattleController.State.MonsterActivatePlaySkills:
                case BattleController.State.CityActivatePlaySkills:
                    // The switcheroo's animation starts its flight and its damage count.
                    foreach (SwitcherooPositionAnimation p in context.HUD.SwitcherooManager.Container.GetComponentsInChildren<SwitcherooPositionAnimation>())
                    {
                        OnceFor(p, () => { p.StartAnimation(); p.GetComponent<SwitcherooDamageAnimation>().StartAnimation(); });
                    }
                    break;
                case BattleController.State.MonsterSelectAction:
                    if (Waiting(c.SignalWatcher, "OnAttackCardSelected"))
                    {
                        Once("selected", c.OnAttackCardSelectedAnimationFinished);
                    }
                    break;
                case BattleController.State.CitySelectAction:
                    if (Waiting(c.SignalWatcher, "OnDefenseCardSelected"))
                    {
                        Once("selected", c.OnDefenseCardSelectedAnimationFinished);
                    }
                    break;
                case BattleController.State.StartBattle:
                    if (Waiting(c.SignalWatcher, "OnElementalComparisonFinished"))
                    {
                        Once("clash", context.ElementManager.ElementalStaticChartAnim.ElementClashAnimEvents.OnElementClashReset);
                    }
                    if (Waiting(c.SignalWatcher, "OnHUDOutAnimationFinished"))
                    {
                        Once("hudout", () => { c.OnHUDOutAnimationFinished(); c.OnHUDOutAnimationFinished(); });
                    }
                    break;
                case BattleController.State.MonsterAttack:
                    if (Waiting(c.SignalWatcher, "MonsterAttackFlow"))
                    {
                        // The swing's end moves the timeline on, then the swing and its effect end.
                        Once("execute", () =>
                        {
                            c.EventTimelineManager.AdvanceCurrentTimeline();
                            c.OnMonsterAttackExecuteAnimationFinished();
                            c.OnMonsterAttackEffectFinished();
                        });
                    }
                    if (Waiting(c.SignalWatcher, "MonsterMegazoneFlow"))
                    {
                        Once("execute", () => { c.OnMonsterMegazoneAnimationFinished(); c.OnMegazoneEffectFinished(); });
                    }
                    break;
                case BattleController.State.MonsterStartInteraction:
                    // The mini-game's intro and outro animations end; between them the player taps.
                    foreach (InteractionComponent i in context.InteractionsManager.InteractionObjects.ToArray())
                    {
                        if (i.IsComplete)
                        {
                            OnceFor(i, i.AnimEvents.OnOutroFinished);
                        }
                        else if (!i.IsActive)
                        {
                            i.AnimEvents.OnIntroFinished();
                        }
                    }
                    break;
                case BattleController.State.CityAttack:
                    if (Waiting(c.SignalWatcher, "CityAttackFlow"))
                    {
                        Once("execute", () => { c.OnMonsterHitExecuteAnimationFinished(); c.OnCityAttackEffectFinished(); });
                    }
                    break;
                case BattleController.State.DeactivateHandSkills:
                    if (Waiting(c.SignalWatcher, "OnDiscardAnimationFinished"))
                    {
                        // The discard animation plays only on a deck with a chosen card.
                        Once("discard", () =>
                        {
                            c.OnDiscardAnimationFinished();
                            if (context.AttackDeck.CurrentCard != null)
                            {
                                c.OnDiscardAnimationFinished();
                            }
                        });
                    }
                    if (Waiting(c.SignalWatcher, "OnHUDInAnimationFinished"))
                    {
                        Once("hudin", () => { c.OnHUDInAnimationFinished(); c.OnHUDInAnimationFinished(); });
                    }
                    break;
                case BattleController.State.GameOverWin:
                case BattleController.State.GameOverLose:
                    Once("over", c.OnGameOverAnimationFinish);
                    break;
            }
        }

        /// <summary>
        /// The clips started by triggers: the megazone button's tap empties the bar; the results
        /// screen's entry runs the rondel, the level-up info and the rewards panel, its exit leaves
        /// the battle.
        /// </summary>
        private void Clips(GameContext context)
        {
            foreach (string trigger in NewTriggers(context.MegazonePointManager.Animator))
            {
                if (trigger == "Tap")
                {
                    context.MegazonePointManager.OnMegazoneTapAnimation();
                }
            }
            BattleResults results = m_results;
            foreach (string trigger in NewTriggers(results.GetComponent<Animator>()))
            {
                switch (trigger)
                {
                    case "results.enter":
                        results.RondelIn();
                        results.PlayTitleSFX();
                        results.StartExperienceRondelAnim();
                        results.OnRondelAnimFinished();
                        break;
                    case "levelup.enter":
                        results.BringInLevelUpInfo();
                        break;
                    case "levelupinfosingle.enter":
                    case "levelupinfomulti.enter":
                        results.BringInResults();
                        break;
                    case "rewards.enter":
                        results.PlayTokenGainSFX();
                        results.PlayPopulationGainSFX();
                        results.ShowDoneButton();
                        break;
                    case "results.exit":
                        results.OnOutroAnimFinished();
                        break;
                }
            }
        }

        /// <summary>The triggers set on the animator since the last look.</summary>
        private List<string> NewTriggers(Animator animator)
        {
            int seen;
            m_triggersSeen.TryGetValue(animator, out seen);
            m_triggersSeen[animator] = animator.Triggers.Count;
            return animator.Triggers.GetRange(seen, animator.Triggers.Count - seen);
        }

        private void Once(string key, Action action)
        {
            if (m_raised.Add(key))
            {
                action();
            }
        }

        /// <summary>Raises an object's event once for the object's life.</summary>
        private void OnceFor(object source, Action action)
        {
            if (m_handled.Add(source))
            {
                action();
            }
        }

        /// <summary>True while the watcher (the controller's or a deck's) waits on the signal.</summary>
        private static bool Waiting(SignalWatcher watcher, string name)
        {
            SignalWatcher.Signal signal;
            return watcher.Signals.TryGetValue(name, out signal) && signal.NumSignals < signal.MaxNumSignals;
        }

        /// <summary>
        /// The hand skill phase's animation events: an element change effect swaps the card's image,
        /// then ends; a card's combust explosion ends (its deck waits on it).
        /// </summary>
        private void HandSkillEvents(GameDeck deck)
        {
            foreach (ElementChangeEffectAnimEvents e in deck.GetComponentsInChildren<ElementChangeEffectAnimEvents>())
            {
                OnceFor(e, () => { e.OnEffectImageSwap(); e.OnEffectFinished(e.gameObject); });
            }
            foreach (GameObject card in deck.Hand)
            {
                if (card.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("gamecard_combust_explode")
                    && Waiting(deck.SignalWatcher, "OnHandSkillActivated"))
                {
                    OnceFor(card, card.GetComponent<CardAnimEvents>().Deck.OnHandSkillActivated);
                }
            }
        }

        /// <summary>The hp_shake animation event of a health bar that started a damage animation.</summary>
        private void Shake(GameContext context)
        {
            foreach (GameObject side in new[] { context.City.gameObject, context.Monster.gameObject })
            {
                HealthAnimationComponent h = side.GetComponent<HealthAnimationComponent>();
                // Only a hit (health went down) waits for the shake; a heal moves its bar at once.
                int health = side.GetComponent<HealthComponent>().CurrentHealth;
                int last;
                if (h.enabled && m_health.TryGetValue(side.name, out last) && health < last)
                {
                    h.OnHPShakeAnimation();
                }
                m_health[side.name] = health;
            }
        }
    }
}
