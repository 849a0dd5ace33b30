using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.Tests
{
    /// <summary>
    /// Plays the engine's part for the Battle scene: builds in code what the scene holds (the
    /// GameController with its managers and timelines, monster, city, decks, HUD, card prefab) and
    /// raises the animation events the animations would raise.
    /// </summary>
    internal class BattleStage
    {
        public GameObject Root;
        public BattleController Controller;
        public GameContext Context;
        public InteractionsManager Interactions;
        public MegazonePointManager Megazone;

        /// <summary>The player's tap on a running mini-game: true taps it this frame (default: at once).</summary>
        public Func<InteractionComponent, bool> Tap = i => true;

        private readonly HashSet<string> m_raised = new HashSet<string>();
        private readonly HashSet<object> m_handled = new HashSet<object>();
        private readonly Dictionary<string, int> m_health = new Dictionary<string, int>();
        private BattleController.State m_lastState;

        /// <summary>Builds the scene (inactive), lets the test adjust it, then wakes it.</summary>
        public static BattleStage Build(Action<BattleStage> adjust = null)
        {
            BattleStage s = new BattleStage();
            s.BuildScene();
            if (adjust != null)
            {
                adjust(s);
            }
            s.Root.SetActive(true);
            return s;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
            }
            return go;
        }

        private static T Add<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        private static ResourcesObject Res(string path)
        {
            return new ResourcesObject { ResourcePath = path };
        }

        private void BuildScene()
        {
            Root = new GameObject("Battle");
            Root.SetActive(false);

            // The monster model and blank effects, loaded from Resources as the scene's libraries do.
            GameObject model = Engine.NewPrefab("MonsterModel");
            model.AddComponent<Animator>();
            MonsterAttackLocator locator = Child(model, "AttackLocator").AddComponent<MonsterAttackLocator>();
            locator.PoisonLocator = Child(locator.gameObject, "Poison").transform;
            Resources.Register("Battle/MonsterModel", model);
            GameObject effect = Engine.NewPrefab("Effect");
            effect.AddComponent<Animator>();
            Resources.Register("Battle/Effect", effect);
            MonsterModelsLibrary models = ScriptableObject.CreateInstance<MonsterModelsLibrary>();
            MonsterGraphicsLibrary graphics = ScriptableObject.CreateInstance<MonsterGraphicsLibrary>();
            MonsterAudioLibrary audio = ScriptableObject.CreateInstance<MonsterAudioLibrary>();
            MonsterModels m = new MonsterModels();
            m.BattleModel = new QualityBasedPrefabResource { HighRes = Res("Battle/MonsterModel"), LowRes = Res("Battle/MonsterModel") };
            m.MegazoneVFX = new MonsterMegazoneVFX { Aura = Res("Battle/Effect"), Attack = Res("Battle/Effect") };
            // The megazone: two OneTouch steps, one after the other.
            InteractionParams oneTouch = Resources.Load<InteractionParams>("Data/Interactions/OneTouch");
            m.RegularMegazoneSequence = ScriptableObject.CreateInstance<InteractionSequence>();
            m.RegularMegazoneSequence.Steps = new[] { new InteractionSequence.Step { InteractionParameters = oneTouch }, new InteractionSequence.Step { InteractionParameters = oneTouch } };
            m.ProvokedMegazoneSequence = m.RegularMegazoneSequence;
            MonsterGraphics g = new MonsterGraphics();
            g.BattlePortraits = new MonsterBattlePortraits { Default = Res("Battle/Portrait"), LowHP = Res("Battle/Portrait"), Debuffed = Res("Battle/Portrait") };
            MonsterAudio a = new MonsterAudio { BackgroundMusic = "Music/Battle" };
            models.Boathead = models.Ferocious = models.Reginald = models.Shigoto = m;
            graphics.Boathead = graphics.Ferocious = graphics.Reginald = graphics.Shigoto = g;
            audio.Boathead = audio.Ferocious = audio.Reginald = audio.Shigoto = a;

            // GameController: context, controller, timelines and the battle managers.
            GameObject gc = Child(Root, "GameController");
            gc.tag = "GameController";
            Child(Root, "EffectTemplates").tag = "EffectTemplates";
            Context = gc.AddComponent<GameContext>();
            gc.AddComponent<EventTimelineManager>();
            EventTimeline[] timelines = new EventTimeline[5];
            string[] names = { "MonsterAttackFlow", "MonsterMegazoneFlow", "CityAttackFlow", "MonsterStatusFlow", "CityStatusFlow" };
            for (int i = 0; i < names.Length; i++)
            {
                timelines[i] = gc.AddComponent<EventTimeline>();
                timelines[i].Name = names[i];
            }
            gc.AddComponent<EffectFactory>();
            gc.AddComponent<BuffList>();
            BuffEventManager buffEvents = gc.AddComponent<BuffEventManager>();
            gc.AddComponent<AnimationSequenceManager>();
            gc.AddComponent<CriticalHitManager>().CriticalHitBaseChance = 0f;
            gc.AddComponent<ExperienceBoostManager>();
            gc.AddComponent<AnimationManager>();
            Controller = gc.AddComponent<BattleController>();
            Controller.HUDAnimator = Add<Animator>(Root, "HUD Animator");
            Controller.DynamicCamera = Add<Animator>(Root, "DynamicCamera");
            Controller.FastForwarder = gc.AddComponent<FastForwarder>();
            Controller.BattleRecorder = gc.AddComponent<BattleRecorder>();
            NUFBattleFlowController nuf = Add<NUFBattleFlowController>(Root, "NUF");
            nuf.Definitions = new NUFBattleStepDefinition[0];
            nuf.gameObject.AddComponent<NUFEventController>();
            nuf.Popup = Child(nuf.gameObject, "Popup");
            nuf.Popup.AddComponent<NUFPopup>();

            // HUD with its attaboys.
            GameObject hudObject = Child(Root, "HUD");
            HUD hud = hudObject.AddComponent<HUD>();
            hud.AttaboyManager = hudObject.AddComponent<HUDAttaboyManager>();
            hud.AttaboyManager.CardNameAttaboys = Add<HUDCardNameAttaboys>(hudObject, "CardNames");
            hud.AttaboyManager.CardNameAttaboys.AttackCardName = Add<Text>(hudObject, "AttackName");
            hud.AttaboyManager.CardNameAttaboys.DefenseCardName = Add<Text>(hudObject, "DefenseName");
            hud.AttaboyManager.CityDamageAttaboys = Add<HUDDamageAttaboys>(hudObject, "CityDamage");
            hud.AttaboyManager.MonsterDamageAttaboys = Add<HUDDamageAttaboys>(hudObject, "MonsterDamage");
            hud.AttaboyManager.CityPoisonAttaboys = Add<HUDPoisonAttaboys>(hudObject, "CityPoison");
            hud.AttaboyManager.MonsterPoisonAttaboys = Add<HUDPoisonAttaboys>(hudObject, "MonsterPoison");
            hud.AttaboyManager.InteractionAttaboys = Add<HUDInteractionAttaboys>(hudObject, "Interaction");
            foreach (HUDDamageAttaboys d in hudObject.GetComponentsInChildren<HUDDamageAttaboys>(true))
            {
                d.DamageText = d.gameObject.AddComponent<Text>();
                d.Animator = d.gameObject.AddComponent<Animator>();
            }
            foreach (HUDPoisonAttaboys p in hudObject.GetComponentsInChildren<HUDPoisonAttaboys>(true))
            {
                p.DamageText = p.gameObject.AddComponent<Text>();
                p.TurnsText = Add<Text>(p.gameObject, "Turns");
                p.Animator = p.gameObject.AddComponent<Animator>();
            }
            hud.AttaboyManager.InteractionAttaboys.Animator = hud.AttaboyManager.InteractionAttaboys.gameObject.AddComponent<Animator>();
            hud.ScreenFlash = Add<HUDScreenFlash>(hudObject, "Flash");
            hud.ScreenFlash.Animator = hud.ScreenFlash.gameObject.AddComponent<Animator>();
            hud.SwitcherooManager = Add<SwitcherooManager>(hudObject, "Switcheroo");
            hud.SwitcherooManager.Container = hud.SwitcherooManager.transform;

            // Element chart, beside the EffectFactory: it reads the global buff list (reverse elements) there.
            ElementManager elements = gc.AddComponent<ElementManager>();
            elements.ElementalChartAnimator = elements.gameObject.AddComponent<Animator>();
            elements.ElementalStaticChartAnim = Add<ElementClashStaticAnim>(elements.gameObject, "Static");
            elements.ElementalStaticChartAnim.gameObject.AddComponent<Animation>();
            elements.ElementalStaticChartAnim.ElementClashAnimEvents = elements.ElementalStaticChartAnim.gameObject.AddComponent<ElementClashAnimEvents>();
            elements.AttackCardElementalClashLocator = Child(elements.gameObject, "AttackClash").transform;
            elements.DefenseCardElementalClashLocator = Child(elements.gameObject, "DefenseClash").transform;
            elements.AttackElementImage = Add<Image>(elements.gameObject, "AttackElement");
            elements.DefenseElementImage = Add<Image>(elements.gameObject, "DefenseElement");
            elements.ArrowImage = Add<Image>(elements.gameObject, "Arrow");
            elements.BlueElement = new ElementManager.ElementAnimationResource();
            elements.GreenElement = new ElementManager.ElementAnimationResource();
            elements.RedElement = new ElementManager.ElementAnimationResource();
            elements.YellowElement = new ElementManager.ElementAnimationResource();

            // Megazone bar; its inspector wires the interaction points' end to the bar's finish.
            GameObject mzObject = Child(Root, "Megazone");
            Megazone = mzObject.AddComponent<MegazonePointManager>();
            Megazone.MegazonePointsBar = mzObject.AddComponent<AnimatedValue>();
            Megazone.MegazoneButton = Add<Holdable>(mzObject, "Button");
            Megazone.Animator = mzObject.AddComponent<Animator>();
            Megazone.OnInteractionPointsFinished = new UnityEvent();
            Megazone.OnInteractionPointsFinished.AddPersistentListener(Megazone.OnMegazonePointsBarFinished);
            Megazone.OnNonInteractionPointsFinished = new UnityEvent();
            Megazone.OnNonInteractionPointsFinished.AddPersistentListener(Megazone.OnMegazonePointsBarFinished);

            // Interactions: every kind spawns the OneTouch template here, played with that kind's tuning.
            GameObject imObject = Child(Root, "Interactions");
            Interactions = imObject.AddComponent<InteractionsManager>();
            Interactions.OrthographicCamera = imObject.AddComponent<Camera>();
            Interactions.MegaAccuracyThreshold = 1f;
            Interactions.MoreGoodAccuracyThreshold = 0.8f;
            Interactions.GoodAccuracyThreshold = 0.6f;
            Interactions.LessGoodAccuracyThreshold = 0.3f;
            Interactions.OneTouchTemplate = Interactions.TappingTemplate = Interactions.OneTouchBarTemplate =
                Interactions.MovingBarsTemplate = Interactions.ColorWheelTemplate = OneTouchTemplate();
            Interactions.Megazone = Add<MegazoneInteractionsManager>(imObject, "Megazone");
            Interactions.Megazone.CameraAnimation = Controller.DynamicCamera;
            Interactions.DifficultyManager = Add<DifficultyManager>(imObject, "Difficulty");
            Interactions.MonsterModelsLibrary = models;
            Interactions.InteractionToggle = Child(imObject, "Toggle");

            // Monster.
            GameObject monster = Child(Root, "Monster");
            monster.SetActive(false);
            GameMonster gm = monster.AddComponent<GameMonster>();
            monster.AddComponent<MonsterAttackAnimation>();
            gm.MonsterModels = models;
            gm.MonsterGraphics = graphics;
            gm.MonsterAudio = audio;
            gm.Portrait = Add<Image>(monster, "Portrait");
            gm.PortraitBackground = Add<Image>(monster, "PortraitBackground");
            gm.PoisonParticlesTemplate = Engine.NewPrefab("Poison");
            monster.AddComponent<BuffList>();
            MonsterAttackResourceLibrary attacks = monster.AddComponent<MonsterAttackResourceLibrary>();
            attacks.Resources = new MonsterAttackResource[4];
            string[] rarities = { "Bronze", "Silver", "Gold", "Diamond" };
            for (int i = 0; i < 4; i++)
            {
                attacks.Resources[i] = new MonsterAttackResource { Name = "Attack" + rarities[i], Resource = Res("Battle/Effect") };
            }
            monster.GetComponent<MonsterAnimation>().MonsterEffectsLibrary = attacks;
            monster.GetComponent<MonsterAttackAnimation>().MonsterEffectsLibrary = attacks;
            monster.AddComponent<MegazoneEffects>().DynamicObjects = monster.AddComponent<DeferredInstantiation>();
            HealthBars(monster);
            Interactions.Megazone.MonsterAnimation = monster.GetComponent<MonsterAnimation>();
            Interactions.Megazone.MegazoneEffects = monster.GetComponent<MegazoneEffects>();
            monster.SetActive(true);

            // City, with the turret locator its attack animation looks up.
            Child(Root, "TurretLocator").tag = "TurretLocator";
            GameObject city = Child(Root, "City");
            city.SetActive(false);
            GameCity gcity = city.AddComponent<GameCity>();
            gcity.CityAnimator = city.AddComponent<Animator>();
            gcity.DynamicObjects = city.AddComponent<DeferredInstantiation>();
            gcity.LowHPPercentage = 0.25f;
            gcity.CityHitLibrary = city.AddComponent<ResourceArrayLibrary>();
            string[] hits = { "building_hit", "city_hit_ground", "city_lowhp", "city_dmg", "city_defeat" };
            gcity.CityHitLibrary.NamedResources = new NamedResourceCollection[hits.Length];
            for (int i = 0; i < hits.Length; i++)
            {
                gcity.CityHitLibrary.NamedResources[i] = new NamedResourceCollection { Name = hits[i], Resources = new[] { Res("Battle/Effect") } };
            }
            city.AddComponent<BuffList>();
            city.AddComponent<CityAttackAnimation>().DynamicObjects = gcity.DynamicObjects;
            HealthBars(city);
            city.SetActive(true);

            // Decks.
            GameAttackDeck attack = Deck<GameAttackDeck, AttackDeckAnimations, AttackCardPopulator>("AttackDeck");
            attack.HUD = attack.gameObject.AddComponent<Animator>();
            GameDefenseDeck defense = Deck<GameDefenseDeck, DefenseDeckAnimations, DefenseCardPopulator>("DefenseDeck");
            defense.AI = defense.gameObject.AddComponent<GameDefenseDeckAI>();
            attack.HandSkillLibrary = defense.HandSkillLibrary = HandSkillEffects();
            hud.SwitcherooManager.SwitcherooBlockedTemplate = Effect("Battle/SwitcherooBlocked");
            Add<Text>(hud.SwitcherooManager.SwitcherooBlockedTemplate, "Text");

            // The timelines as the scene holds them: each step calls on, and the called code (or
            // the animation it starts) moves the timeline on.
            Step(timelines[0], gm.PlayAttackExecuteAnimation);
            Step(timelines[0], attack.StartAttack, attack.ApplyDamage);
            Step(timelines[0], attack.DrainCheck);
            Step(timelines[0], Controller.CityDefeatCheck);
            Step(timelines[1], Interactions.Megazone.StartAttack, monster.GetComponent<MegazoneEffects>().ApplyDamage);
            Step(timelines[1], Controller.CityDefeatCheck);
            Step(timelines[2], defense.StartAttack, defense.ApplyDamage);
            Step(timelines[2], defense.DrainCheck);
            Step(timelines[2], Controller.MonsterDefeatCheck);
            Step(timelines[3], () => buffEvents.TickBuffs(monster.GetComponent<TargetableComponent>()));
            Step(timelines[3], Controller.MonsterDefeatCheck);
            Step(timelines[4], () => buffEvents.TickBuffs(city.GetComponent<TargetableComponent>()));
            Step(timelines[4], Controller.CityDefeatCheck);
            EventTimelineManager manager = gc.GetComponent<EventTimelineManager>();
            foreach (HealthAnimationComponent h in new[] { monster.GetComponent<HealthAnimationComponent>(), city.GetComponent<HealthAnimationComponent>() })
            {
                h.OnFinished.AddPersistentListener(manager.AdvanceCurrentTimeline);
            }
        }

        /// <summary>A plain effect prefab with an Animator, registered under the path.</summary>
        private static GameObject Effect(string path)
        {
            GameObject e = Engine.NewPrefab(path.Substring(path.LastIndexOf('/') + 1));
            e.AddComponent<Animator>();
            Resources.Register(path, e);
            return e;
        }

        /// <summary>
        /// The decks' hand skill library: combust (tick, explosion, dead card), element change and
        /// switcheroo effect prefabs, with the components the code looks for.
        /// </summary>
        private BaseResourceCollectionLibrary HandSkillEffects()
        {
            Effect("Battle/CombustTicked");
            Effect("Battle/CombustExplode");
            Effect("Battle/CombustDead");
            Effect("Battle/ElementChange").AddComponent<ElementChangeEffectAnimEvents>();
            GameObject swap = Effect("Battle/Switcheroo");
            SwitcherooPositionAnimation position = swap.AddComponent<SwitcherooPositionAnimation>();
            position.Container = Child(swap, "Container");
            position.DamageValue = Add<Text>(position.Container, "Damage");
            position.Motion = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
            position.Duration = 0.1f;
            position.OffsetMagnitude = 10f;
            swap.AddComponent<SwitcherooDamageAnimation>().Duration = 0.1f;

            GameObject library = Child(Root, "HandSkillEffects");
            library.tag = "EffectLibrary";
            ResourceArrayLibrary skills = library.AddComponent<ResourceArrayLibrary>();
            skills.NamedResources = new[]
            {
                new NamedResourceCollection { Name = "Combust", Resources = new[] { Res("Battle/CombustTicked"), Res("Battle/CombustExplode"), Res("Battle/CombustDead") } },
                new NamedResourceCollection { Name = "ElementChange", Resources = new[] { Res("Battle/ElementChange") } },
                new NamedResourceCollection { Name = "switcheroo", Resources = new[] { Res("Battle/Switcheroo") } },
            };
            return skills;
        }

        private static void Step(EventTimeline timeline, params UnityAction[] calls)
        {
            UnityEvent step = new UnityEvent();
            foreach (UnityAction call in calls)
            {
                step.AddPersistentListener(call);
            }
            timeline.Steps.Add(step);
        }

        private static void HealthBars(GameObject side)
        {
            if (side.GetComponent<TargetableComponent>() == null)
            {
                side.AddComponent<TargetableComponent>();
            }
            HealthAnimationComponent h = side.GetComponent<HealthAnimationComponent>() ?? side.AddComponent<HealthAnimationComponent>();
            h.Animator = side.AddComponent<Animator>();
            h.AnimEvents = side.AddComponent<HealthAnimationAnimEvents>();
            h.OnFinished = new UnityEvent();
            h.HealthBar = (RectTransform)Child(side, "HealthBar").transform;
            h.DamageBar = (RectTransform)Child(side, "DamageBar").transform;
            h.HealthText = Add<Text>(side, "HealthText");
            h.PoisonText = Add<Text>(side, "PoisonText");
            h.Duration = 0.1f;
            h.AnimationCurve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
            HealthEffectComponent e = side.GetComponent<HealthEffectComponent>();
            e.AvatarLocator = Child(side, "Avatar");
            e.BarLocator = Child(side, "Bar");
        }

        private TDeck Deck<TDeck, TAnims, TPop>(string name) where TDeck : GameDeck where TAnims : DeckAnimations where TPop : CardPopulator
        {
            GameObject go = Child(Root, name);
            go.SetActive(false);
            TDeck deck = go.AddComponent<TDeck>();
            TAnims anims = go.GetComponent<TAnims>();
            anims.Deck = deck;
            anims.SelectedCardLocator = Child(go, "Selected").transform;
            deck.Locators = new CardLocator[3];
            for (int i = 0; i < 3; i++)
            {
                CardLocator l = Add<CardLocator>(go, "Locator" + i);
                l.SortOrder = i;
                l.gameObject.AddComponent<Animator>();
                l.gameObject.AddComponent<CardLocatorAnimations>();
                deck.Locators[i] = l;
            }
            deck.CardTemplate = CardTemplate<TPop>();
            go.SetActive(true);
            return deck;
        }

        private static GameObject CardTemplate<TPop>() where TPop : CardPopulator
        {
            GameObject card = Engine.NewPrefab("Card");
            card.AddComponent<RectTransform>();
            card.AddComponent<Animator>();
            TPop pop = card.AddComponent<TPop>();
            CardGraphicsLibrary art = ScriptableObject.CreateInstance<CardGraphicsLibrary>();
            art.BronzeImages = art.SilverImages = art.GoldImages = art.DiamondImages = new CardGraphicsLibrary.RarityImages();
            art.RedElement = art.YellowElement = art.BlueElement = art.GreenElement = new CardGraphicsLibrary.RarityImages();
            pop.CardGraphicsLibrary = art;
            pop.FlavourImage = Add<Image>(card, "Flavour");
            pop.RarityImage = Add<Image>(card, "Rarity");
            pop.ElementImage = Add<Image>(card, "Element");
            pop.NameText = Add<Text>(card, "Name");
            pop.DamageText = Add<Text>(card, "Damage");
            GameObject skills = Child(card, "Skills");
            skills.AddComponent<VisualContent>().Node = Child(skills, "Node");
            pop.CardSkillImage = Add<Image>(skills, "PlaySkill");
            pop.HandSkillImage = Add<Image>(skills, "HandSkill");
            card.AddComponent<CardMultiplierData>();
            card.AddComponent<EffectContainer>();
            card.AddComponent<CardAnimEvents>();
            card.AddComponent<HUDCardTooltipTrigger>().Populator = pop;
            CardEffectAnimations effects = card.AddComponent<CardEffectAnimations>();
            effects.HandSkillIcon = Add<Animator>(card, "Icon");
            effects.Attaboys = card.AddComponent<CardAttaboys>();
            effects.Attaboys.DamageText = Add<Text>(card, "Attaboy");
            effects.Attaboys.Animator = effects.HandSkillIcon;
            effects.SwitcherooLocator = Add<SwitcherooLocator>(card, "Switcheroo");
            effects.SwitcherooLocator.DamageText = Add<Text>(effects.SwitcherooLocator.gameObject, "Damage").gameObject;
            card.AddComponent<UITweenTransform>().animCurve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
            card.AddComponent<VisualContent>().Node = Child(card, "Visual");
            return card;
        }

        private static GameObject OneTouchTemplate()
        {
            GameObject t = Engine.NewPrefab("OneTouch");
            OneTouch game = t.AddComponent<OneTouch>();
            game.Player = Child(t, "Player");
            game.FeedbackLocator = t.transform;
            game.InstructionsText = Child(t, "Instructions");
            game.Target = Child(t, "Target").AddComponent<OneTouchTarget>();
            game.Target.Interaction = game;
            game.Target.gameObject.AddComponent<MeshRenderer>();
            game.AnimEvents = t.AddComponent<InteractionAnimEvents>();
            game.AnimEvents.Parent = t;
            game.AnimEvents.Interaction = game;
            return t;
        }

        /// <summary>
        /// Runs frames until the condition holds; each frame first raises, once per state entry, the
        /// animation events the battle's animations would raise in the current state. The player's
        /// choice is made by choose (called in MonsterSelectAction).
        /// </summary>
        public bool Play(Func<bool> until, Action<BattleStage> choose, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (until())
                {
                    return true;
                }
                Animate(choose);
                Engine.RunFrame();
            }
            return until();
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

        /// <summary>True while the controller waits on the signal.</summary>
        private bool Waiting(string name)
        {
            SignalWatcher.Signal signal;
            return Controller.SignalWatcher.Signals.TryGetValue(name, out signal) && signal.NumSignals < signal.MaxNumSignals;
        }

        private void Animate(Action<BattleStage> choose)
        {
            BattleController c = Controller;
            BattleController.State state = c.CurrentState;
            if (state != m_lastState)
            {
                m_raised.Clear();
                m_lastState = state;
            }
            Shake();
            switch (state)
            {
                case BattleController.State.Intro:
                    if (Waiting("OnHUDIntroAnimationFinished"))
                    {
                        Once("hud", c.OnHUDIntroAnimationFinished);
                    }
                    break;
                case BattleController.State.MonsterActivateHandSkills:
                    HandSkillEvents(Context.AttackDeck);
                    break;
                case BattleController.State.CityActivateHandSkills:
                    HandSkillEvents(Context.DefenseDeck);
                    break;
                case BattleController.State.MonsterActivatePlaySkills:
                case BattleController.State.CityActivatePlaySkills:
                    // The switcheroo's animation starts its flight and its damage count.
                    foreach (SwitcherooPositionAnimation p in Context.HUD.SwitcherooManager.Container.GetComponentsInChildren<SwitcherooPositionAnimation>())
                    {
                        OnceFor(p, () => { p.StartAnimation(); p.GetComponent<SwitcherooDamageAnimation>().StartAnimation(); });
                    }
                    break;
                case BattleController.State.MonsterSelectAction:
                    Once("choose", () => choose(this));
                    if (Waiting("OnAttackCardSelected"))
                    {
                        Once("selected", c.OnAttackCardSelectedAnimationFinished);
                    }
                    break;
                case BattleController.State.CitySelectAction:
                    if (Waiting("OnDefenseCardSelected"))
                    {
                        Once("selected", c.OnDefenseCardSelectedAnimationFinished);
                    }
                    break;
                case BattleController.State.StartBattle:
                    if (Waiting("OnElementalComparisonFinished"))
                    {
                        Once("clash", Context.ElementManager.ElementalStaticChartAnim.ElementClashAnimEvents.OnElementClashReset);
                    }
                    if (Waiting("OnHUDOutAnimationFinished"))
                    {
                        Once("hudout", () => { c.OnHUDOutAnimationFinished(); c.OnHUDOutAnimationFinished(); });
                    }
                    break;
                case BattleController.State.MonsterAttack:
                    if (Waiting("MonsterAttackFlow"))
                    {
                        // The swing's end moves the timeline on, then the swing and its effect end.
                        Once("execute", () =>
                        {
                            c.EventTimelineManager.AdvanceCurrentTimeline();
                            c.OnMonsterAttackExecuteAnimationFinished();
                            c.OnMonsterAttackEffectFinished();
                        });
                    }
                    if (Waiting("MonsterMegazoneFlow"))
                    {
                        Once("execute", () => { c.OnMonsterMegazoneAnimationFinished(); c.OnMegazoneEffectFinished(); });
                    }
                    break;
                case BattleController.State.MonsterStartInteraction:
                    // The mini-game's intro and outro animations end; between them the player taps.
                    foreach (InteractionComponent i in Interactions.InteractionObjects.ToArray())
                    {
                        if (i.IsComplete)
                        {
                            i.AnimEvents.OnOutroFinished();
                        }
                        else if (!i.IsActive)
                        {
                            i.AnimEvents.OnIntroFinished();
                        }
                        else if (Tap(i))
                        {
                            i.Target.OnTouchDown();
                        }
                    }
                    break;
                case BattleController.State.CityAttack:
                    if (Waiting("CityAttackFlow"))
                    {
                        Once("execute", () => { c.OnMonsterHitExecuteAnimationFinished(); c.OnCityAttackEffectFinished(); });
                    }
                    break;
                case BattleController.State.DeactivateHandSkills:
                    if (Waiting("OnDiscardAnimationFinished"))
                    {
                        // The discard animation plays only on a deck with a chosen card.
                        Once("discard", () =>
                        {
                            c.OnDiscardAnimationFinished();
                            if (Context.AttackDeck.CurrentCard != null)
                            {
                                c.OnDiscardAnimationFinished();
                            }
                        });
                    }
                    if (Waiting("OnHUDInAnimationFinished"))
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
        /// The hand skill phase's animation events: an element change effect swaps the card's image,
        /// then ends; a card's combust explosion ends (its deck waits on it).
        /// </summary>
        private void HandSkillEvents(GameDeck deck)
        {
            foreach (ElementChangeEffectAnimEvents e in deck.GetComponentsInChildren<ElementChangeEffectAnimEvents>())
            {
                OnceFor(e, () => { e.OnEffectImageSwap(); e.OnEffectFinished(e.gameObject); });
            }
            SignalWatcher.Signal signal;
            foreach (GameObject card in deck.Hand)
            {
                if (card.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("gamecard_combust_explode")
                    && deck.SignalWatcher.Signals.TryGetValue("OnHandSkillActivated", out signal) && signal.NumSignals < signal.MaxNumSignals)
                {
                    OnceFor(card, card.GetComponent<CardAnimEvents>().Deck.OnHandSkillActivated);
                }
            }
        }

        /// <summary>The hp_shake animation event of a health bar that started a damage animation.</summary>
        private void Shake()
        {
            foreach (GameObject side in new[] { Context.City.gameObject, Context.Monster.gameObject })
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
