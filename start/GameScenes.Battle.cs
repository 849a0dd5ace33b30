using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// The Battle level as the scene holds it: the GameController with its managers and timelines,
    /// monster, city, decks, HUD, interactions, megazone, results screen, with blank placeholder art.
    /// </summary>
    public static partial class GameScenes
    {
        /// <summary>The Battle level, loaded additively by the Loading level.</summary>
        public static void BuildBattle()
        {
            BuildBattleScene().SetActive(true);
        }

        /// <summary>Builds the Battle level's objects under an inactive root named Battle; activating it wakes them, as a scene load does.</summary>
        public static GameObject BuildBattleScene()
        {
            GameObject root = new GameObject("Battle");
            // The root is inactive before anything is added, so no component's Awake or OnEnable
            // runs while fields are still unset. BuildBattle's SetActive(true) then wakes them all
            // at once, as a scene load would.
            root.SetActive(false);

            // The monster model and blank effects, loaded from Resources as the scene's libraries do.
            GameObject model = Engine.NewPrefab("MonsterModel");
            model.AddComponent<Animator>();
            MonsterAttackLocator locator = Child(model, "AttackLocator").AddComponent<MonsterAttackLocator>();
            locator.PoisonLocator = Child(locator.gameObject, "Poison").transform;
            // This is registered under the same path the ResourcesObjects below give, so loading
            // "Battle/MonsterModel" finds it. The two strings must match.
            Resources.Register("Battle/MonsterModel", model);
            Effect("Battle/Effect");
            Effect("Battle/Drain");
            MonsterModelsLibrary models = ScriptableObject.CreateInstance<MonsterModelsLibrary>();
            MonsterGraphicsLibrary graphics = ScriptableObject.CreateInstance<MonsterGraphicsLibrary>();
            MonsterAudioLibrary audio = ScriptableObject.CreateInstance<MonsterAudioLibrary>();
            MonsterModels m = new MonsterModels();
            // High and low quality name the same prefab, so either quality setting loads it.
            m.BattleModel = new QualityBasedPrefabResource { HighRes = Res("Battle/MonsterModel"), LowRes = Res("Battle/MonsterModel") };
            m.MegazoneVFX = new MonsterMegazoneVFX { Aura = Res("Battle/Effect"), Attack = Res("Battle/Effect") };
            // The megazone: two OneTouch steps, one after the other.
            InteractionParams oneTouch = Resources.Load<InteractionParams>("Data/Interactions/OneTouch");
            m.RegularMegazoneSequence = ScriptableObject.CreateInstance<InteractionSequence>();
            m.RegularMegazoneSequence.Steps = new[] { new InteractionSequence.Step { InteractionParameters = oneTouch }, new InteractionSequence.Step { InteractionParameters = oneTouch } };
            // Provoked and regular megazones share one InteractionSequence object, so editing the
            // steps of one changes the other.
            m.ProvokedMegazoneSequence = m.RegularMegazoneSequence;
            // This is a one-pixel sprite covering the whole texture, with its pivot at the corner.
            // It serves as both the win and loss portrait.
            Sprite portrait = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            MonsterGraphics g = new MonsterGraphics { RondelPortrait = portrait, RondelPortraitLoss = portrait };
            g.BattlePortraits = new MonsterBattlePortraits { Default = Res("Battle/Portrait"), LowHP = Res("Battle/Portrait"), Debuffed = Res("Battle/Portrait") };
            MonsterAudio a = new MonsterAudio { BackgroundMusic = "Music/Battle" };
            // Every monster name gets the same models, graphics and audio, so the battle looks and
            // sounds the same whichever monster it uses.
            models.Boathead = models.Ferocious = models.Reginald = models.Shigoto = m;
            graphics.Boathead = graphics.Ferocious = graphics.Reginald = graphics.Shigoto = g;
            audio.Boathead = audio.Ferocious = audio.Reginald = audio.Shigoto = a;

            // GameController: context, controller, timelines and the battle managers.
            GameObject gc = Child(root, "GameController");
            gc.tag = "GameController";
            Child(root, "EffectTemplates").tag = "EffectTemplates";
            gc.AddComponent<GameContext>();
            gc.AddComponent<EventTimelineManager>();
            // Timeline i gets names[i]. The Step calls below address the flows by index (0 monster
            // attack, 1 megazone, 2 city attack, 3 monster status, 4 city status), so reordering
            // the names puts steps on the wrong flow.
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
            BattleController controller = gc.AddComponent<BattleController>();
            // These Animators are children of the root, not of the GameController.
            controller.HUDAnimator = Add<Animator>(root, "HUD Animator");
            controller.DynamicCamera = Add<Animator>(root, "DynamicCamera");
            controller.FastForwarder = gc.AddComponent<FastForwarder>();
            controller.BattleRecorder = gc.AddComponent<BattleRecorder>();
            NUFBattleFlowController nuf = Add<NUFBattleFlowController>(root, "NUF");
            // This is an empty array, not null, so no NUF steps are defined.
            nuf.Definitions = new NUFBattleStepDefinition[0];
            nuf.DefenseDeckAI = nuf.gameObject.AddComponent<NUFDefenseDeckAI>();
            nuf.gameObject.AddComponent<NUFEventController>();
            nuf.Popup = Child(nuf.gameObject, "Popup");
            nuf.Popup.AddComponent<NUFPopup>();

            // HUD with its attaboys.
            GameObject hudObject = Child(root, "HUD");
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
            // includeInactive must stay true. Everything under the inactive root is inactive in
            // the hierarchy, so without it this finds nothing. This runs after both damage
            // attaboys are added above, so it wires both.
            foreach (HUDDamageAttaboys d in hudObject.GetComponentsInChildren<HUDDamageAttaboys>(true))
            {
                d.DamageText = d.gameObject.AddComponent<Text>();
                d.Animator = d.gameObject.AddComponent<Animator>();
            }
            // This needs includeInactive for the same reason and wires both poison attaboys added
            // above.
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
            // Switcheroos are placed under the manager's own transform.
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

            // Megazone bar; its inspector wires the interaction points' end to the bar's finish, and the button's tap to its trigger.
            GameObject mzObject = Child(root, "Megazone");
            MegazonePointManager megazone = mzObject.AddComponent<MegazonePointManager>();
            megazone.MegazonePointsBar = mzObject.AddComponent<AnimatedValue>();
            megazone.MegazoneButton = Add<Holdable>(mzObject, "Button");
            megazone.Animator = mzObject.AddComponent<Animator>();
            // Each event is created before its listener is added. The interaction and
            // non-interaction ends both go to the same bar-finished handler.
            megazone.OnInteractionPointsFinished = new UnityEvent();
            megazone.OnInteractionPointsFinished.AddPersistentListener(megazone.OnMegazonePointsBarFinished);
            megazone.OnNonInteractionPointsFinished = new UnityEvent();
            megazone.OnNonInteractionPointsFinished.AddPersistentListener(megazone.OnMegazonePointsBarFinished);
            MegazoneButtonTrigger trigger = megazone.MegazoneButton.gameObject.AddComponent<MegazoneButtonTrigger>();
            trigger.MegazonePointManager = megazone;
            // The event is created here before its listener is added.
            megazone.MegazoneButton.OnTapped = new UnityEvent();
            megazone.MegazoneButton.OnTapped.AddPersistentListener(trigger.OnClick);

            // Interactions: a template for each of the five mini-games.
            GameObject imObject = Child(root, "Interactions");
            InteractionsManager interactions = imObject.AddComponent<InteractionsManager>();
            interactions.OrthographicCamera = imObject.AddComponent<Camera>();
            // The thresholds fall from 1 (Mega) through 0.8 and 0.6 to 0.3 (LessGood).
            interactions.MegaAccuracyThreshold = 1f;
            interactions.MoreGoodAccuracyThreshold = 0.8f;
            interactions.GoodAccuracyThreshold = 0.6f;
            interactions.LessGoodAccuracyThreshold = 0.3f;
            interactions.OneTouchTemplate = MiniGame<OneTouch, OneTouchTarget>("OneTouch").gameObject;
            Tapping tapping = MiniGame<Tapping, TappingTarget>("Tapping");
            tapping.TappingTimerTemplate = Child(tapping.gameObject, "TappingTimer");
            tapping.TimerBarScaler = Child(tapping.gameObject, "TimerBar");
            interactions.TappingTemplate = tapping.gameObject;
            OneTouchBar bar = MiniGame<OneTouchBar, OneTouchBarTarget>("OneTouchBar");
            bar.ZoneA = Child(bar.gameObject, "ZoneA");
            bar.PlayerMesh = Child(bar.gameObject, "PlayerMesh");
            interactions.OneTouchBarTemplate = bar.gameObject;
            MovingBars bars = MiniGame<MovingBars, MovingBarsTarget>("MovingBars");
            bars.ZoneA = Child(bars.gameObject, "ZoneA");
            bars.PlayerMesh = Child(bars.gameObject, "PlayerMesh");
            bars.TimerMesh = Child(bars.gameObject, "TimerMesh");
            bars.TimerBarScaler = Child(bars.gameObject, "TimerBar");
            interactions.MovingBarsTemplate = bars.gameObject;
            ColorWheel wheel = MiniGame<ColorWheel, ColorWheelTarget>("ColorWheel");
            wheel.PerfectZone = Child(wheel.gameObject, "PerfectZone").transform;
            wheel.TargetMesh = Add<MeshRenderer>(wheel.gameObject, "TargetMesh");
            wheel.TimerMesh = Add<MeshRenderer>(wheel.gameObject, "TimerMesh");
            interactions.ColorWheelTemplate = wheel.gameObject;
            interactions.Megazone = Add<MegazoneInteractionsManager>(imObject, "Megazone");
            // This is the same Animator as the controller's DynamicCamera, so this line must
            // follow its creation above.
            interactions.Megazone.CameraAnimation = controller.DynamicCamera;
            interactions.DifficultyManager = Add<DifficultyManager>(imObject, "Difficulty");
            // This is the same library the monster gets below, so mini-games and monster read the
            // same models.
            interactions.MonsterModelsLibrary = models;
            interactions.InteractionToggle = Child(imObject, "Toggle");

            // The health effects (the drain's heal), shared by both sides.
            GameObject healthEffects = Child(root, "HealthEffects");
            // The monster, the city, the hand skill effects and this object all carry the
            // EffectLibrary tag.
            healthEffects.tag = "EffectLibrary";
            ResourceLibrary healthLibrary = healthEffects.AddComponent<ResourceLibrary>();
            healthLibrary.Resources = new[] { new NamedResource { Name = "drain", Resource = Res("Battle/Drain") } };

            // Monster.
            GameObject monster = Child(root, "Monster");
            monster.tag = "EffectLibrary";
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
            // MonsterAnimation is never added by name. This relies on a component added above
            // bringing it; if GetComponent gives null, the assignment throws.
            monster.GetComponent<MonsterAnimation>().MonsterEffectsLibrary = attacks;
            monster.GetComponent<MonsterAttackAnimation>().MonsterEffectsLibrary = attacks;
            monster.AddComponent<MegazoneEffects>().DynamicObjects = monster.AddComponent<DeferredInstantiation>();
            HealthBars(monster, healthLibrary);
            interactions.Megazone.MonsterAnimation = monster.GetComponent<MonsterAnimation>();
            interactions.Megazone.MegazoneEffects = monster.GetComponent<MegazoneEffects>();
            // The monster ends active itself so that activating the root wakes it. Under the
            // inactive root it does not wake yet.
            monster.SetActive(true);

            // City, with the turret locator its attack animation looks up.
            Child(root, "TurretLocator").tag = "TurretLocator";
            GameObject city = Child(root, "City");
            city.tag = "EffectLibrary";
            city.SetActive(false);
            GameCity gcity = city.AddComponent<GameCity>();
            gcity.CityAnimator = city.AddComponent<Animator>();
            gcity.DynamicObjects = city.AddComponent<DeferredInstantiation>();
            // This is a fraction of full health: with 1000 max HP, the low-HP mark is at 250.
            gcity.LowHPPercentage = 0.25f;
            gcity.CityHitLibrary = city.AddComponent<ResourceArrayLibrary>();
            // Each name gets one effect. The names are the keys the city's hit effects are looked
            // up by.
            string[] hits = { "building_hit", "city_hit_ground", "city_lowhp", "city_dmg", "city_defeat" };
            gcity.CityHitLibrary.NamedResources = new NamedResourceCollection[hits.Length];
            for (int i = 0; i < hits.Length; i++)
            {
                gcity.CityHitLibrary.NamedResources[i] = new NamedResourceCollection { Name = hits[i], Resources = new[] { Res("Battle/Effect") } };
            }
            city.AddComponent<BuffList>();
            // The attack animation spawns into the city's own DeferredInstantiation.
            city.AddComponent<CityAttackAnimation>().DynamicObjects = gcity.DynamicObjects;
            HealthBars(city, healthLibrary);
            // As with the monster, the city ends active so the root's activation wakes it.
            city.SetActive(true);

            // Decks.
            GameAttackDeck attack = Deck<GameAttackDeck, AttackDeckAnimations, AttackCardPopulator>(root, "AttackDeck");
            attack.HUD = attack.gameObject.AddComponent<Animator>();
            GameDefenseDeck defense = Deck<GameDefenseDeck, DefenseDeckAnimations, DefenseCardPopulator>(root, "DefenseDeck");
            defense.AI = defense.gameObject.AddComponent<GameDefenseDeckAI>();
            // Both decks read one hand skill library.
            attack.HandSkillLibrary = defense.HandSkillLibrary = HandSkillEffects(root);
            hud.SwitcherooManager.SwitcherooBlockedTemplate = Effect("Battle/SwitcherooBlocked");
            Add<Text>(hud.SwitcherooManager.SwitcherooBlockedTemplate, "Text");

            // The timelines as the scene holds them: each step calls on, and the called code (or
            // the animation it starts) moves the timeline on.
            Step(timelines[0], gm.PlayAttackExecuteAnimation);
            Step(timelines[0], attack.StartAttack, attack.ApplyDamage);
            Step(timelines[0], attack.DrainCheck);
            Step(timelines[0], controller.CityDefeatCheck);
            Step(timelines[1], interactions.Megazone.StartAttack, monster.GetComponent<MegazoneEffects>().ApplyDamage);
            Step(timelines[1], controller.CityDefeatCheck);
            Step(timelines[2], defense.StartAttack, defense.ApplyDamage);
            Step(timelines[2], defense.DrainCheck);
            Step(timelines[2], controller.MonsterDefeatCheck);
            Step(timelines[3], () => buffEvents.TickBuffs(monster.GetComponent<TargetableComponent>()));
            Step(timelines[3], controller.MonsterDefeatCheck);
            Step(timelines[4], () => buffEvents.TickBuffs(city.GetComponent<TargetableComponent>()));
            Step(timelines[4], controller.CityDefeatCheck);
            EventTimelineManager manager = gc.GetComponent<EventTimelineManager>();
            foreach (HealthAnimationComponent h in new[] { monster.GetComponent<HealthAnimationComponent>(), city.GetComponent<HealthAnimationComponent>() })
            {
                // A health bar finishing its animation is what moves the timeline past a damage
                // step.
                h.OnFinished.AddPersistentListener(manager.AdvanceCurrentTimeline);
            }

            BattleResultsScreen(root, graphics);
            ErrorPopup(root);
            // The events the scene's animation clips raise.
            root.AddComponent<BattleAnimationEvents>();
            return root;
        }

        /// <summary>The results screen under its flow controller, with the done button that leaves the results.</summary>
        private static void BattleResultsScreen(GameObject root, MonsterGraphicsLibrary graphics)
        {
            GameObject flow = Child(root, "BattleUI");
            BattleUIFlowController controller = flow.AddComponent<BattleUIFlowController>();
            GameObject go = Child(flow, "Results");
            go.AddComponent<Animator>();
            BattleResults results = go.AddComponent<BattleResults>();
            controller.Results = go;
            results.LevelUpRondel = Rondel(go, graphics);
            // The results screen drives the rondel's own Animator.
            results.RondelAnimator = results.LevelUpRondel.RondelAnimator;
            results.ExperienceReward = Add<Text>(go, "Xp");
            results.PopulationNew = Add<Text>(go, "Population");
            results.GatchaNew = Add<Text>(go, "Tokens");
            results.PopulationGroup = Child(go, "PopulationGroup");
            results.WinContainer = Child(go, "Win");
            results.LoseContainer = Child(go, "Lose");
            results.Background = Add<Image>(go, "Background");
            Add<Button>(go, "DoneButton").onClick.AddPersistentListener(results.GateOnExitResults);
        }

        /// <summary>A MonsterLevelUpRondel as the results, feeding and monster screens hold it.</summary>
        public static MonsterLevelUpRondel Rondel(GameObject parent, MonsterGraphicsLibrary graphics)
        {
            GameObject go = Child(parent, "Rondel", false);
            MonsterLevelUpRondel rondel = go.AddComponent<MonsterLevelUpRondel>();
            rondel.Rondel = Add<AnimatedRadialValue>(go, "Radial");
            rondel.Level = Add<AnimatedTextValue>(go, "Level");
            rondel.Exp = Add<Text>(go, "Exp");
            rondel.RondelAnimator = go.AddComponent<Animator>();
            rondel.MonsterWinImage = Add<RawImage>(go, "Win");
            rondel.MonsterLoseImage = Add<Image>(go, "Lose");
            rondel.MonsterGraphicsLibrary = graphics;
            rondel.ExpBoostLocator = Child(go, "ExpBoost").transform;
            // The rondel is activated only after every field is set, so where its parent is
            // already active its components wake fully wired.
            go.SetActive(true);
            return rondel;
        }

        /// <summary>A mini-game template: the game with its player, target and animation events.</summary>
        private static TGame MiniGame<TGame, TTarget>(string name) where TGame : InteractionComponent where TTarget : InteractionTarget
        {
            GameObject t = Engine.NewPrefab(name);
            TGame game = t.AddComponent<TGame>();
            game.Player = Child(t, "Player");
            // Feedback appears at the template's own root.
            game.FeedbackLocator = t.transform;
            game.InstructionsText = Child(t, "Instructions");
            game.Target = Child(t, "Target").AddComponent<TTarget>();
            // The target and the animation events point back at the game, so each side can reach
            // the other.
            game.Target.Interaction = game;
            game.Target.gameObject.AddComponent<MeshRenderer>();
            game.AnimEvents = t.AddComponent<InteractionAnimEvents>();
            game.AnimEvents.Parent = t;
            game.AnimEvents.Interaction = game;
            return game;
        }

        /// <summary>A component on a new child object.</summary>
        public static T Add<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        private static ResourcesObject Res(string path)
        {
            return new ResourcesObject { ResourcePath = path };
        }

        /// <summary>A plain effect prefab with an Animator, registered under the path.</summary>
        private static GameObject Effect(string path)
        {
            // The name is the part after the last '/': "Battle/Drain" gives "Drain". A path with
            // no '/' keeps the whole string, since LastIndexOf gives -1 and Substring(0) follows.
            GameObject e = Engine.NewPrefab(path.Substring(path.LastIndexOf('/') + 1));
            e.AddComponent<Animator>();
            // The effect is registered under the full path but named by its last part. A
            // ResourcesObject with this path finds it.
            Resources.Register(path, e);
            return e;
        }

        /// <summary>
        /// The decks' hand skill library: combust (tick, explosion, dead card), element change and
        /// switcheroo effect prefabs, with the components the code looks for.
        /// </summary>
        private static BaseResourceCollectionLibrary HandSkillEffects(GameObject root)
        {
            Effect("Battle/CombustTicked");
            Effect("Battle/CombustExplode");
            Effect("Battle/CombustDead");
            Effect("Battle/ElementChange").AddComponent<ElementChangeEffectAnimEvents>();
            GameObject swap = Effect("Battle/Switcheroo");
            SwitcherooPositionAnimation position = swap.AddComponent<SwitcherooPositionAnimation>();
            position.Container = Child(swap, "Container");
            position.DamageValue = Add<Text>(position.Container, "Damage");
            // Keys at (0,0) and (1,1) with tangents of 1 give a straight line, so progress equals
            // the fraction of the duration elapsed.
            position.Motion = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
            position.Duration = 0.1f;
            position.OffsetMagnitude = 10f;
            swap.AddComponent<SwitcherooDamageAnimation>().Duration = 0.1f;

            GameObject library = Child(root, "HandSkillEffects");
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

        /// <summary>
        /// Steps are appended, so the order of calls to Step is the order of the steps. Listeners
        /// within one step run in argument order.
        /// </summary>
        private static void Step(EventTimeline timeline, params UnityAction[] calls)
        {
            UnityEvent step = new UnityEvent();
            foreach (UnityAction call in calls)
            {
                step.AddPersistentListener(call);
            }
            timeline.Steps.Add(step);
        }

        private static void HealthBars(GameObject side, ResourceLibrary effects)
        {
            if (side.GetComponent<TargetableComponent>() == null)
            {
                side.AddComponent<TargetableComponent>();
            }
            HealthAnimationComponent h = side.GetComponent<HealthAnimationComponent>() ?? side.AddComponent<HealthAnimationComponent>();
            h.Animator = side.AddComponent<Animator>();
            h.AnimEvents = side.AddComponent<HealthAnimationAnimEvents>();
            // A new event replaces any listeners already on it. That is why the timeline's
            // AdvanceCurrentTimeline listener is added only after both sides have been through
            // here.
            h.OnFinished = new UnityEvent();
            h.HealthBar = (RectTransform)Child(side, "HealthBar").transform;
            h.DamageBar = (RectTransform)Child(side, "DamageBar").transform;
            h.HealthText = Add<Text>(side, "HealthText");
            h.PoisonText = Add<Text>(side, "PoisonText");
            h.Duration = 0.1f;
            // This is the same straight-line curve as the switcheroo motion.
            h.AnimationCurve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
            // This component is not added here. The side must already carry a
            // HealthEffectComponent brought by a component added earlier, or the next line throws
            // NullReferenceException.
            HealthEffectComponent e = side.GetComponent<HealthEffectComponent>();
            e.AvatarLocator = Child(side, "Avatar");
            e.BarLocator = Child(side, "Bar");
            e.EffectsLibrary = effects;
        }

        private static TDeck Deck<TDeck, TAnims, TPop>(GameObject root, string name) where TDeck : GameDeck where TAnims : DeckAnimations where TPop : CardPopulator
        {
            GameObject go = Child(root, name, false);
            TDeck deck = go.AddComponent<TDeck>();
            // TAnims is not added here, so it must come with TDeck.
            TAnims anims = go.GetComponent<TAnims>();
            anims.Deck = deck;
            anims.SelectedCardLocator = Child(go, "Selected").transform;
            // There are always three locators, with SortOrder 0, 1 and 2 matching their index.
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
            // The deck is activated only once the locators and card template are set, for the same
            // reason as the rondel.
            go.SetActive(true);
            return deck;
        }

        private static GameObject CardTemplate<TPop>() where TPop : CardPopulator
        {
            GameObject card = Engine.NewPrefab("Card");
            // Adding a RectTransform replaces the card's Transform, so it comes before any child
            // is added.
            card.AddComponent<RectTransform>();
            card.AddComponent<Animator>();
            TPop pop = card.AddComponent<TPop>();
            CardGraphicsLibrary art = ScriptableObject.CreateInstance<CardGraphicsLibrary>();
            // Every rarity and element slot gets an empty RarityImages.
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
            // One Animator serves both the hand skill icon and the attaboys.
            effects.Attaboys.Animator = effects.HandSkillIcon;
            effects.SwitcherooLocator = Add<SwitcherooLocator>(card, "Switcheroo");
            // This field takes the GameObject, not the Text.
            effects.SwitcherooLocator.DamageText = Add<Text>(effects.SwitcherooLocator.gameObject, "Damage").gameObject;
            // This is the same straight-line curve again.
            card.AddComponent<UITweenTransform>().animCurve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
            card.AddComponent<VisualContent>().Node = Child(card, "Visual");
            return card;
        }
    }
}
