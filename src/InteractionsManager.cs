/*
 * Runs timed touch mini-games during battle: a card play or a megazone sequence queues Interaction
 * records, which FixedUpdate spawns from prefab templates once their spawn delay has passed since
 * m_startTime. Update routes mouse presses to the first live interaction's target, directly or by
 * raycasting through the orthographic camera. Each spawned component reports back through
 * OnInteractionCompleted, which grades accuracy, plays feedback and, when nothing is pending or
 * unfinished, folds the result into the current card's damage; OnInteractionDestroyed then drops
 * it and ends the phase once both lists are empty. TestMode skips gameplay side effects and
 * toggles a button panel instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Data;

public class InteractionsManager : MonoBehaviour 
{
    /// <summary>
    /// Returned to the component: Success for Good and above, Failure below.
    /// </summary>
    public enum InteractionFeedback
    {
        None,
        Success,
        Failure
    }

    public bool TestMode;

    /// <summary>
    /// Result handed to the current card on completion; also given a clamped percentage when a card
    /// play is refused.
    /// </summary>
    public InteractionResult InteractionResult { get; set; }
    /// <summary>
    /// When non-null at completion it replaces InteractionResult as a whole, so the percentage
    /// written just before is not carried over.
    /// </summary>
    public InteractionResult InteractionResultOverride { get; set; }

    /// <summary>
    /// Checked from Mega downward, so each tier needs a value above the next; a percentage equal to
    /// a threshold earns that tier.
    /// </summary>
    [Header("Accuracy Parameters")]
    public float MegaAccuracyThreshold;
    public float MoreGoodAccuracyThreshold;
    public float GoodAccuracyThreshold;
    public float LessGoodAccuracyThreshold;
    public float BadAccuracyThreshold;

    public Camera OrthographicCamera;
    public Canvas Canvas;

    [Header("Templates")]
    public GameObject OneTouchTemplate;
    public GameObject OneTouchBarTemplate;
    public GameObject TappingTemplate;
    public GameObject ColorWheelTemplate;
    public GameObject MovingBarsTemplate;

    [Header("Megazone")]
    public MegazoneInteractionsManager Megazone;

    public DifficultyManager DifficultyManager;
    public MonsterModelsLibrary MonsterModelsLibrary;

    /// <summary>
    /// Retry cap for GetRandomPosition before it accepts a position near the previous one.
    /// </summary>
    const int MaxRandomIterations = 50;
    /// <summary>
    /// SpawnInteraction indexes this list by the numeric InteractionType, so the order of the Add
    /// calls in Awake must match the enum values.
    /// </summary>
    List<GameObject> InteractionTemplates { get; set; }

    /// <summary>
    /// Queued but not yet spawned; a negative SpawnTime means the entry waits until
    /// OnInteractionDestroyed arms it.
    /// </summary>
    List<Interaction> PendingInteractions { get; set; }

    /// <summary>
    /// Spawned components; only the first receives input in Update.
    /// </summary>
    public List<InteractionComponent> InteractionObjects { get; private set; }

    public GameObject InteractionToggle;

    /// <summary>
    /// Start value placed far from typical positions so the first random pick is rarely retried.
    /// </summary>
    private Vector3 m_lastInteractionPosition;

    /// <summary>
    /// Time base for spawn delays, reset whenever an interaction is queued or a chained step is
    /// armed.
    /// </summary>
    private float m_startTime;

    /// <summary>
    /// Set by OnToggleChanged; when false, card plays without a provoke buff are refused.
    /// </summary>
    private bool m_enabled;

    void Awake()
    {
        GameContext.Instance.InteractionsManager = this;

        m_enabled = true;

        if(TestMode)
        {
            m_testButtons = GameObject.Find("Canvas/Buttons");
        }        

        if(OrthographicCamera == null)
            Debug.LogError("You need to create an OrthographicCamera! Make sure the InteractionTemplates have layers and are only seen by this camera.");

        InteractionTemplates = new List<GameObject>();
        InteractionTemplates.Add(OneTouchTemplate);
        InteractionTemplates.Add(TappingTemplate);
        InteractionTemplates.Add(OneTouchBarTemplate);
        InteractionTemplates.Add(MovingBarsTemplate);
        InteractionTemplates.Add(ColorWheelTemplate);

        // Templates are handed to a Preloader component added at runtime.
        Preloader loader = gameObject.AddComponent<Preloader>();

        loader.Preload(InteractionTemplates);

        PendingInteractions = new List<Interaction>();
        InteractionObjects = new List<InteractionComponent>();

        InteractionResult = new InteractionResult();

        m_lastInteractionPosition = new Vector3(100.0f, 100.0f, 100.0f);
        m_startTime = 0.0f;
    }

    public void OnToggleChanged(ToggleObject toggle)
    {
        // Toggle index 0 disables interactions, any other index enables them.
        if(toggle.CurrentIndex == 0)
        {
            m_enabled = false;
        }
        else
        {
            m_enabled = true;
        }
    }

    public bool ExecuteInteraction(GameObject card)
    {
        // check for provoke buff
        BuffList buffList = GameContext.Instance.Monster.GetComponent<TargetableComponent>().BuffList;
        ProvokeBuff provoke = buffList.Get<ProvokeBuff>();

        // A provoke buff skips the busy and disabled checks, so a provoked card play always queues
        // an interaction.
        if (provoke == null)
        {
            // bail if we're already waiting or playing an interaction
            if (InteractionObjects.Count > 0 || !m_enabled)
            {
                // make sure we clamp the interaction result in case this is aborted
                RemoteConfigGame game = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame;
                // Percentage becomes the position of 1.0 between BoostMin and BoostMax, clamped to
                // 0..1; with 0.5 and 1.5 this is 0.5.
                InteractionResult.Percentage = Mathf.InverseLerp((float)game.BoostMin, (float)game.BoostMax, 1.0f);
                return false;
            }
        }

        Megazone.Reset();

        BattleEffect effect = card.GetComponent<EffectContainer>().PlaySkill;

        AttackCard cardData = effect.Context.CardData.Card as AttackCard;

        Difficulty? difficultyOverride = null;

        if (provoke != null)
            difficultyOverride = Difficulty.Provoke;

        InteractionType type = (InteractionType)cardData.InteractionID;

        InteractionParams paramsObject = DifficultyManager.GetInteractionParams(type, difficultyOverride);

        // Spawn time 0 makes it spawn on the next FixedUpdate.
        CreateNewInteraction(cardData, paramsObject, null, 0.0f);

        return true;
    }

    public void ExecuteMegazone()
    {
        int monsterId = GameContext.Instance.Monster.Monster.MonsterID;

        ExecuteMegazone(monsterId);
    }

    void ExecuteMegazone(int monsterID)
    {
        Megazone.Reset();

        // Outside TestMode a provoke buff swaps in the provoked sequence.
        InteractionSequence sequence = MonsterModelsLibrary[monsterID].RegularMegazoneSequence;

        if(!TestMode)
        {
            BuffList buffList = GameContext.Instance.Monster.GetComponent<TargetableComponent>().BuffList;
            ProvokeBuff provoke = buffList.Get<ProvokeBuff>();

            if (provoke != null)
                sequence = MonsterModelsLibrary[monsterID].ProvokedMegazoneSequence;
        }
        
        // Interruptable sequences queue every step at once with cumulative offsets; with intro
        // 0.5, outro 0.5, step time 2 and gap 1, steps spawn at 0, 4 and 8 seconds.
        if (sequence.Interruptable)
        {
            float spawnTime = 0.0f;

            foreach (InteractionSequence.Step step in sequence.Steps)
            {
                CreateNewInteraction(null, step.InteractionParameters, step, spawnTime, true);

                spawnTime += sequence.IntroTime + step.InteractionParameters.Data.Time + step.TimeBetweenSteps + sequence.OutroTime;
            }
        }
        else
        {
            // Otherwise only the first step spawns at once; the rest get -1 and are armed one by
            // one as each interaction is destroyed.
            if (sequence.Steps.Length > 0)
            {
                CreateNewInteraction(null, sequence.Steps[0].InteractionParameters, sequence.Steps[0], 0.0f, true);

                for (int i = 1; i < sequence.Steps.Length; i++)
                {
                    CreateNewInteraction(null, sequence.Steps[i].InteractionParameters, sequence.Steps[i], -1, true);
                }
            }
        }

        // Activated after the steps are queued; FixedUpdate runs after this method returns, so
        // none of them has spawned yet.
        Megazone.Activate(sequence.Steps.Length);
    }

    void CreateNewInteraction(AttackCard card, InteractionParams param, InteractionSequence.Step sequenceStep, float spawnTime, bool forceRandom = false)
    {
        Interaction interaction = new Interaction(card, param);

        interaction.SpawnTime = spawnTime;
        interaction.InteractionSequenceStep = sequenceStep;

        // Megazone calls always force a random position inside the megazone bounds.
        if(param.Data.RandomPosition || forceRandom)
        {
            interaction.Position = GetRandomPosition(Megazone.RandomMinX, Megazone.RandomMinY, Megazone.RandomMaxX, Megazone.RandomMaxY, 0);
        }
        else
        {
            interaction.Position = param.Data.Position;
        }

        // Index is the queue length at queueing time, so only an interaction queued into an empty
        // list shows instructions.
        interaction.Index = PendingInteractions.Count;

        PendingInteractions.Add(interaction);

        // Every queueing restarts the clock; steps queued in one loop share this base, so their
        // offsets stay relative to each other.
        m_startTime = Time.time;

        if (TestMode)
        {
            m_testButtons.SetActive(false);
        }
    }

    void Update()
    {
        // Nothing queued or live, so no input to route.
        if (InteractionObjects.Count == 0 && PendingInteractions.Count == 0)
            return;

        // we only support input for a single interaction at a time right now
        if (InteractionObjects.Count > 0)
        {
            // Input goes only to the oldest live interaction.
            InteractionComponent interaction = InteractionObjects[0];

            InteractionType type = interaction.Interaction.InteractionParams.Data.Type;

            switch (type)
            {
                // always delivered from UI so 
                case InteractionType.OneTouch:
                case InteractionType.Tapping:
                case InteractionType.OneTouchBar:
                case InteractionType.MovingBars:
                case InteractionType.ColorWheel:
                {
                    InteractionTarget target = interaction.Target;

                    if (target != null)
                    {
                        // A press takes priority over a release reported in the same frame.
                        if (Input.GetMouseButtonDown(0))
                        {
                            target.OnTouchDown();
                        }
                        else if (Input.GetMouseButtonUp(0))
                        {
                            target.OnTouchUp();
                        }
                    }
                    break;
                }

                default:
                {
                    // Every hit target gets the event, so overlapping targets all react.
                    if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
                    {
                        Ray ray = OrthographicCamera.ScreenPointToRay(Input.mousePosition);

                        RaycastHit[] hits = Physics.RaycastAll(ray);

                        foreach (RaycastHit hit in hits)
                        {
                            InteractionTarget target = hit.collider.gameObject.GetComponent<InteractionTarget>();

                            if (target != null)
                            {
                                if (Input.GetMouseButtonDown(0))
                                {
                                    target.OnTouchDown();
                                }
                                else
                                {
                                    target.OnTouchUp();
                                }
                            }
                        }
                    }
                    break;
                }
            }
        }
    }

    void FixedUpdate()
    {
        if (InteractionObjects.Count == 0 && PendingInteractions.Count == 0)
            return;

        if (PendingInteractions.Count > 0)
        {
            List<Interaction> removals = new List<Interaction>();

            foreach (Interaction interaction in PendingInteractions)
            {
                // Negative spawn times are skipped until armed; delays count from m_startTime.
                if (interaction.SpawnTime >= 0.0f && Time.time - m_startTime >= interaction.SpawnTime)
                {
                    SpawnInteraction(interaction);

                    removals.Add(interaction);
                }
            }

            // Entries are gathered and removed after the loop, since changing the list inside
            // foreach would throw.
            PendingInteractions.RemoveRange(removals);
        }
    }

    void SpawnInteraction(Interaction interaction)
    {
        int index = (int)interaction.InteractionParams.Data.Type;

        GameObject template = InteractionTemplates[index];

        var clone = Instantiate(template, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;

        clone.SetActive(true);
        clone.transform.SetParent(this.transform, false);
        // The clone keeps the template's scale and x/y position under this transform, with z set
        // to 0.
        clone.transform.localScale = new Vector3(template.transform.localScale.x, template.transform.localScale.y, template.transform.localScale.z);
        clone.transform.localPosition = new Vector3(template.transform.localPosition.x, template.transform.localPosition.y, 0.0f);

        InteractionComponent comp = clone.GetComponent<InteractionComponent>();

        comp.StartInteraction(this, interaction);
        comp.InstructionsText.SetActive(interaction.Index == 0);

        InteractionObjects.Add(comp);

        // Outside TestMode, the megazone is notified; otherwise a provoked interaction plays the
        // provoke feedback.
        if (!TestMode)
        {
            if (Megazone.IsActive)
            {
                Megazone.OnInteractionStarted();
            }
            else
            {
                if(interaction.InteractionParams.Difficulty == Difficulty.Provoke)
                {
                    HUDInteractionAttaboys attaboys = GameContext.Instance.HUD.AttaboyManager.InteractionAttaboys;
                    attaboys.PlayProvoke(comp.FeedbackLocator);
                }
            }
        }        
    }

    /// <summary>
    /// Finished only when nothing is queued and every spawned component reports complete.
    /// </summary>
    bool AreAllInteractionsCompleted()
    {
        if (PendingInteractions.Count > 0)
            return false;

        foreach (InteractionComponent interaction in InteractionObjects)
        {
            if (!interaction.IsComplete)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Difficulty and rewards update first, then the megazone, then tier feedback; the card result
    /// is applied only after the last interaction completes.
    /// </summary>
    public InteractionFeedback OnInteractionCompleted(InteractionComponent interaction, float percentage)
    {
        InteractionFeedback feedback = InteractionFeedback.None;

        if (!TestMode)
        {
            if(percentage >= MegaAccuracyThreshold)
                PersistentObjectComponent<TemporaryRewards>.Instance.AddPerfectInteraction();
            
            DifficultyManager.UpdateDifficulty(interaction.Interaction.InteractionParams.Data.Type, percentage);
        } 

        if (!TestMode && Megazone.IsActive)
        {
            Megazone.OnInteractionCompleted(percentage);
        }

        HUDInteractionAttaboys attaboys = GameContext.Instance.HUD.AttaboyManager.InteractionAttaboys;

        // Tiers: with thresholds 0.95, 0.8, 0.6, 0.4, a percentage of 0.7 plays Good and returns
        // Success.
        if (percentage >= MegaAccuracyThreshold)
        {
            attaboys.PlayBest(interaction.FeedbackLocator);
            feedback = InteractionFeedback.Success;
        }
        else if (percentage >= MoreGoodAccuracyThreshold)
        {
            attaboys.PlayMoreGood(interaction.FeedbackLocator);
            feedback = InteractionFeedback.Success;

        }
        else if (percentage >= GoodAccuracyThreshold)
        {
            attaboys.PlayGood(interaction.FeedbackLocator);
            feedback = InteractionFeedback.Success;

        }
        else if (percentage >= LessGoodAccuracyThreshold)
        {
            attaboys.PlayLessGood(interaction.FeedbackLocator);
            feedback = InteractionFeedback.Failure;

        }
        else
        {
            attaboys.PlayBad(interaction.FeedbackLocator);
            feedback = InteractionFeedback.Failure;

        }

        if (AreAllInteractionsCompleted())
        {
            if (!TestMode)
            {
                GameObject curCard = GameContext.Instance.AttackDeck.CurrentCard;

                if(curCard != null)
                {

                    // The percentage of whichever interaction finished last becomes the result.
                    InteractionResult.Percentage = percentage;

                    // some monsters override the result based on interaction types
                    if (InteractionResultOverride != null)
                    {
                        InteractionResult = InteractionResultOverride;
                    }

                    EffectContainer container = curCard.GetComponent<EffectContainer>();
                    // Damage is read before and after adding the result, so the attaboy shows the
                    // gain; 100 rising to 130 displays 30.
                    int oldDamage = container.PlaySkill.CalculatedDamage;

                    container.PlaySkill.AddInteraction(InteractionResult);

                    int newDamage = container.PlaySkill.CalculatedDamage;

                    CardEffectAnimations anims = curCard.GetComponent<CardEffectAnimations>();

                    int delta = newDamage - oldDamage;

                    anims.Attaboys.SetDamage(delta);

                    anims.TriggerAttaboy();
                }
                else
                {
                    // With no current card the result is zeroed.
                    InteractionResult.Percentage = 0;
                }
            }
        }

        return feedback;
    }

    public void OnInteractionDestroyed(InteractionComponent interaction)
    {
        InteractionObjects.Remove(interaction);

        // Both lists empty means the interaction phase is over.
        if (InteractionObjects.Count == 0 && PendingInteractions.Count == 0)
        {
            if (TestMode)
            {
                m_testButtons.SetActive(true);
            }
            else
            {
                GameContext.Instance.Controller.EndInteraction();
            }
        }
        else
        {
            // Arms the next chained step with its gap from now; a TimeBetweenSteps of 1.5 spawns
            // it 1.5 seconds after the previous one is destroyed.
            if (PendingInteractions.Count > 0 && PendingInteractions[0].InteractionSequenceStep != null && PendingInteractions[0].SpawnTime < 0.0f)
            {
                PendingInteractions[0].SpawnTime = PendingInteractions[0].InteractionSequenceStep.TimeBetweenSteps;
                m_startTime = Time.time;
            }
        }
    }

    /// <summary>
    /// Rerolls while the new point lies within 5 units of the last one on both axes, up to
    /// MaxRandomIterations retries, then accepts it anyway.
    /// </summary>
    Vector3 GetRandomPosition(float minX, float minY, float maxX, float maxY, int iterations)
    {
        Vector3 pos = Vector3.zero;

        pos.x = UnityEngine.Random.Range(minX, maxX);
        pos.y = UnityEngine.Random.Range(minY, maxY);

        if(iterations < MaxRandomIterations && RoughlyEqual(m_lastInteractionPosition.x, pos.x) && RoughlyEqual(m_lastInteractionPosition.y, pos.y))
        {
            return GetRandomPosition(minX, minY, maxX, maxY, iterations + 1);
        }

        m_lastInteractionPosition = pos;

        return pos;
    }

    static bool RoughlyEqual(float a, float b, float threshold = 5.0f)
    {
        // Strictly less than the threshold counts as equal.
        return Mathf.Abs(a - b) < threshold;
    }
        
    GameObject m_testButtons;

    /// <summary>
    /// Queues one interaction with no card, spawning on the next FixedUpdate.
    /// </summary>
    public void TestInteraction(InteractionParams paramsObject)
    {
        CreateNewInteraction(null, paramsObject, null, 0.0f);
    }

    /// <summary>
    /// Queues steps like ExecuteMegazone but skips the megazone reset, activation and provoke swap.
    /// </summary>
    public void TestSequence(InteractionSequence sequence)
    {
        if (sequence.Interruptable)
        {
            float spawnTime = 0.0f;

            foreach (InteractionSequence.Step step in sequence.Steps)
            {
                CreateNewInteraction(null, step.InteractionParameters, step, spawnTime, true);

                spawnTime += sequence.IntroTime + step.InteractionParameters.Data.Time + step.TimeBetweenSteps + sequence.OutroTime;
            }
        }
        else
        {
            if (sequence.Steps.Length > 0)
            {
                CreateNewInteraction(null, sequence.Steps[0].InteractionParameters, sequence.Steps[0], 0.0f, true);

                for (int i = 1; i < sequence.Steps.Length; i++)
                {
                    CreateNewInteraction(null, sequence.Steps[i].InteractionParameters, sequence.Steps[i], -1, true);
                }
            }
        }
    }
}
