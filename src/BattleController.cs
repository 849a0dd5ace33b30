/*
 * Runs a turn-based battle between a monster and a city as a state machine: each State value maps
 * to a coroutine handler, and SetCurrentState starts the handler for the new state, which does its
 * work and then sets the next state. Handlers pause on named signals through SignalWatcher, and
 * the public callbacks, the EventTimeline finish hook and the interaction methods activate those
 * signals or move the state directly. SetCurrentStateByTurn runs a monster step and a city step in
 * the order TurnController gives, then moves on. A turn runs from start and hand skills through
 * action choice, play skills, both attacks, cleanup and status checks, then loops to StartTurn
 * until a defeat check enters GameOverWin or GameOverLose, after which the state no longer
 * changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// RequireComponent makes Unity add an EventTimelineManager, so the EventTimelineManager property
/// and the GetComponent calls in the attack and status handlers find one.
/// </summary>
[RequireComponent(typeof(EventTimelineManager))]
public class BattleController : MonoBehaviour
{
    #region Enums

    /// <summary>
    /// The monster's choice for the current turn: OnStartTurn resets it to None, ChooseCard or
    /// ChooseMegazone set it, and the battle, interaction and attack handlers branch on it.
    /// </summary>
    public enum MonsterAction
    {
        None,
        Card,
        Megazone,
    }

    /// <summary>
    /// Every value except None has a handler registered in Awake; None is only the value before
    /// Start sets Intro. GameOverWin and GameOverLose are terminal because SetCurrentState refuses
    /// to leave them.
    /// </summary>
    public enum State
    {
        None,
        Intro,
        DecideTurns,
        StartFirstTurn,
        StartTurn,
        MonsterActivateHandSkills,
        CityActivateHandSkills,
        SelectAction,
        MonsterSelectAction,
        CitySelectAction,
        ActivatePlaySkills,
        MonsterActivatePlaySkills,
        CityActivatePlaySkills,
        StartBattle,
        MonsterStartInteraction,
        MonsterEndInteraction,
        MonsterAttack,
        CityAttack,
        DeactivateHandSkills,
        StatusCheck,
        MonsterStatusCheck,
        CityStatusCheck,
        EndTurn,
        GameOverWin,
        GameOverLose,
    }
    #endregion

    #region Public Fields

    public Animator HUDAnimator;
    public Animator DynamicCamera;

    public FastForwarder FastForwarder;
    public BattleRecorder BattleRecorder;

    #endregion

    #region Non-Serialized Fields
    /// <summary>
    /// Starts as None so that SetCurrentState(State.Intro) in Start counts as a change and runs the
    /// intro handler.
    /// </summary>
    private State m_currentState = State.None;
    #endregion

    #region Callbacks

    public delegate void GameStateChangedEvent();
    /// <summary>
    /// OnGameStartEvent is raised in OnIntro after the HUD intro signal, the other three by
    /// OnGameOver; each is null-checked before being raised.
    /// </summary>
    public event GameStateChangedEvent OnGameStartEvent;
    public event GameStateChangedEvent OnGameOverEvent;
    public event GameStateChangedEvent OnGameOverWinEvent;
    public event GameStateChangedEvent OnGameOverLoseEvent;

    /// <summary>
    /// Signature of the state handlers: each returns a coroutine that FireOnStateChanged starts
    /// through OnStateChanged.
    /// </summary>
    private delegate IEnumerator StateChangeHandler();

    #endregion

    #region Public Variables

    /// <summary>
    /// Seconds passed to WaitForSeconds in the handler of the matching name, for example
    /// EndTurnDelay in OnEndTurn before StartTurn.
    /// </summary>
    [Header("State Delays")]
    public float HUDIntroStartDelay;
    public float HUDIntroFinishedDelay;
    public float CitySelectActionDelay;
    public float CityAttackEndDelay;
    public float MonsterAttackEndDelay;
	public float EndTurnDelay;
    public float GameOverWinAnimationDelay;
    public float GameOverWinDelay;
    
    #endregion

    /// <summary>
    /// Game-over gates: OnGameOverAnimationFinish sets the monster flag, and the attack or Megazone
    /// effect-finished callbacks set the attack flag, which OnStartTurn clears each turn.
    /// OnGameOverWin waits for both, OnGameOverLose only for the monster flag.
    /// </summary>
    bool m_gameOverMonsterAnimationFinished = false;
    bool m_gameOverAttackAnimationFinished = false;


    /// <summary>
    /// Looks the component up on every access rather than caching it.
    /// </summary>
    public EventTimelineManager EventTimelineManager
	{
		get { return GetComponent<EventTimelineManager>(); }
	}

    /// <summary>
    /// Created in Awake and initialised in OnDecideTurns; IsMonsterFirst and IsCityFirst decide the
    /// order of every paired step.
    /// </summary>
    public TurnController TurnController
    {
        get; private set;
    }

    /// <summary>
    /// Created in Awake; the meeting point between handlers that Wait on a signal name and
    /// callbacks that Activate it, so the names used on both sides must match exactly.
    /// </summary>
    public SignalWatcher SignalWatcher
    {
        get; private set;
    }

    private Dictionary<State, StateChangeHandler> StateChangeHandlers
    {
        get; set;
    }

    /// <summary>
    /// Registers this controller with GameContext, hooks every EventTimeline on this object to
    /// OnTimelineFinished and builds the state table, all before Start sets the first state.
    /// </summary>
    private void Awake()
    {
        Input.multiTouchEnabled = true;
        GameContext.Instance.Controller = this;

        foreach (EventTimeline timeline in GetComponents<EventTimeline>())
        {
            timeline.OnTimelineFinished += OnTimelineFinished;
        }

        TurnController = new TurnController();
        SignalWatcher = new SignalWatcher();

        // Dictionary.Add throws on a repeated key, so each state is listed once; StartFirstTurn
        // and StartTurn share OnStartTurn. A state with no entry, such as None, starts no handler.
        StateChangeHandlers = new Dictionary<State, StateChangeHandler>();
        StateChangeHandlers.Add(State.Intro, OnIntro);
        StateChangeHandlers.Add(State.DecideTurns, OnDecideTurns);
        StateChangeHandlers.Add(State.StartFirstTurn, OnStartTurn);
        StateChangeHandlers.Add(State.StartTurn, OnStartTurn);
        StateChangeHandlers.Add(State.MonsterActivateHandSkills, OnMonsterActivateHandSkills);
        StateChangeHandlers.Add(State.CityActivateHandSkills, OnCityActivateHandSkills);
        StateChangeHandlers.Add(State.SelectAction, OnSelectAction);
        StateChangeHandlers.Add(State.MonsterSelectAction, OnMonsterSelectAction);
        StateChangeHandlers.Add(State.CitySelectAction, OnCitySelectAction);
        StateChangeHandlers.Add(State.ActivatePlaySkills, OnActivatePlaySkills);
        StateChangeHandlers.Add(State.MonsterActivatePlaySkills, OnMonsterActivatePlaySkills);
        StateChangeHandlers.Add(State.CityActivatePlaySkills, OnCityActivatePlaySkills);
        StateChangeHandlers.Add(State.StartBattle, OnStartBattle);
        StateChangeHandlers.Add(State.MonsterStartInteraction, OnStartInteraction);
        StateChangeHandlers.Add(State.MonsterEndInteraction, OnEndInteraction);
        StateChangeHandlers.Add(State.MonsterAttack, OnMonsterAttack);
        StateChangeHandlers.Add(State.CityAttack, OnCityAttack);
        StateChangeHandlers.Add(State.DeactivateHandSkills, OnDeactivateHandSkills);
        StateChangeHandlers.Add(State.StatusCheck, OnStatusCheck);
        StateChangeHandlers.Add(State.MonsterStatusCheck, OnMonsterStatusCheck);
        StateChangeHandlers.Add(State.CityStatusCheck, OnCityStatusCheck);
        StateChangeHandlers.Add(State.EndTurn, OnEndTurn);
        StateChangeHandlers.Add(State.GameOverWin, OnGameOverWin);
        StateChangeHandlers.Add(State.GameOverLose, OnGameOverLose);
        
        // Match results are hooked to the win and lose events only when NUFBattleSettingsManager
        // has no battle settings.
        if (NUFBattleSettingsManager.Instance.BattleSettings == null)
        {
            this.OnGameOverWinEvent += PersistentObjectComponent<MatchResults>.Instance.WinBattle;
            this.OnGameOverLoseEvent += PersistentObjectComponent<MatchResults>.Instance.LoseBattle;
        }

    }
    private void OnDestroy()
    {
        GameContext context = GameContext.Instance;

        // The null check lets teardown go ahead when no GameContext instance is returned.
        if (context != null)
        {
            context.Controller = null;
        }
    }

	private void Start ()
	{
		SetCurrentState(State.Intro);
	}

	/// <summary>
	/// Turns a finished timeline into the signal the attack handlers wait on; the two status flows
	/// instead advance the status sequence directly, with the same arguments as OnStatusCheck, so
	/// the second side's check or EndTurn follows. Timelines with other names are ignored.
	/// </summary>
	private void OnTimelineFinished (EventTimeline timeline)
	{
		if (timeline.Name == "MonsterAttackFlow")
		{
            SignalWatcher.Activate("MonsterAttackFlow");
		}
        else if (timeline.Name == "MonsterMegazoneFlow")
        {
            SignalWatcher.Activate("MonsterMegazoneFlow");
        }
        else if (timeline.Name == "CityAttackFlow")
        {
            SignalWatcher.Activate("CityAttackFlow");
        }
        else if (timeline.Name == "MonsterStatusFlow" || timeline.Name == "CityStatusFlow")
		{
			SetCurrentStateByTurn(State.CityStatusCheck, State.MonsterStatusCheck, State.EndTurn);
		}
	}
    
    public void SetCurrentState(State value)
    {
        // Once the battle has ended, every later request, including a second game-over from the
        // other defeat check, is dropped.
        if (m_currentState == State.GameOverWin || m_currentState == State.GameOverLose)
        {
            return;
        }
        
		// Setting the current state again does nothing, so a handler is never restarted for its
		// own state.
		if (m_currentState != value)
		{
			m_currentState = value;
			FireOnStateChanged();
        }
	}

    /// <summary>
    /// Steps through a pair of sub-states in turn order, then nextState, and must be called once
    /// from each. With IsMonsterFirst true: from any other state it picks monsterState, from
    /// monsterState it picks cityState, and from cityState no branch matches so it picks nextState.
    /// With it false: any other state goes to cityState, cityState to monsterState, monsterState to
    /// nextState.
    /// </summary>
    public void SetCurrentStateByTurn(State monsterState, State cityState, State nextState)
    {
        bool monsterTurn = TurnController.IsMonsterFirst;
        if (CurrentState != monsterState && CurrentState != cityState)
        {
            if (monsterTurn)
            {
                SetCurrentState(monsterState);
            }
            else
            {
                SetCurrentState(cityState);
            }
        }
        else if (CurrentState == monsterState && monsterTurn)
        {
            SetCurrentState(cityState);
        }
        else if (CurrentState == cityState && !monsterTurn)
        {
            SetCurrentState(monsterState);
        }
        else
        {
            SetCurrentState(nextState);
        }
    }
    
	/// <summary>
	/// States without a handler change silently.
	/// </summary>
	private void FireOnStateChanged()
	{
		StateChangeHandler handler = null;

		if (StateChangeHandlers.TryGetValue(CurrentState, out handler))
		{
			StartCoroutine(OnStateChanged(handler));
		}
	}

    /// <summary>
    /// While the NUF controller's OnStateChanged returns true, the handler is held until the NUF
    /// popup is hidden, polling once per frame. The handler runs as its own coroutine, so when no
    /// popup wait happens, a handler that sets the next state lets Unity run the next handler up to
    /// its first yield before the rest of the current one continues.
    /// </summary>
    private IEnumerator OnStateChanged(StateChangeHandler handler)
    {
		NUFBattleFlowController nufController = GameContext.Instance.NUFController;
		if (nufController.OnStateChanged())
		{
			NUFPopup popup = nufController.Popup.GetComponent<NUFPopup>();
			while (popup.Visible)
			{
				yield return null;
			}
		}      
        StartCoroutine(handler());
    }
    
    #region Monster Actions

    public MonsterAction SelectedAction
    {
        get; private set;
    }

    /// <summary>
    /// MonsterSelectAction has no exit of its own; ChooseCard and ChooseMegazone move on from it. A
    /// card choice waits for the selection animation signal first, while ChooseMegazone steps on at
    /// once.
    /// </summary>
    public void ChooseCard()
    {
        this.SelectedAction = MonsterAction.Card;
        GameContext.Instance.MegazonePointManager.OnMonsterSelectActionFinished();
        StartCoroutine(OnSelectedActionChosen());
    }


    /// <summary>
    /// The signal comes from OnAttackCardSelectedAnimationFinished, reached directly or at end of
    /// frame through OnExperienceBoostAnimationFinished.
    /// </summary>
    private IEnumerator OnSelectedActionChosen()
    {
        yield return StartCoroutine(SignalWatcher.Wait("OnAttackCardSelected", 2));
        SetCurrentStateByTurn(State.MonsterSelectAction, State.CitySelectAction, State.ActivatePlaySkills);
    }

    public void ChooseMegazone()
    {
        this.SelectedAction = MonsterAction.Megazone;
        GameContext.Instance.MegazonePointManager.OnMonsterSelectActionFinished();
        SetCurrentStateByTurn(State.MonsterSelectAction, State.CitySelectAction, State.ActivatePlaySkills);
    }

    #endregion

    #region Interaction Timeline Callbacks

    /// <summary>
    /// Public exit from MonsterStartInteraction; OnStartInteraction calls it itself only when a
    /// card interaction did not execute, so in every other case another caller must end the
    /// interaction.
    /// </summary>
    public void EndInteraction()
    {
        SetCurrentState(State.MonsterEndInteraction);
    }

    #endregion

    #region Game

    /// <summary>
    /// Either ends the battle or lets the running event timeline continue; on defeat the timeline
    /// is left where it stopped, and the GameOverLose lock keeps later state requests from resuming
    /// the turn.
    /// </summary>
    public void MonsterDefeatCheck()
    {
        HealthComponent health = GameContext.Instance.Monster.GetComponent<HealthComponent>();
        if (health.IsDead())
        {
            SetCurrentState(State.GameOverLose);
        }
        else
        {
            EventTimelineManager.AdvanceCurrentTimeline();
        }
    }

    /// <summary>
    /// Mirror of MonsterDefeatCheck: a dead city is the monster's win.
    /// </summary>
    public void CityDefeatCheck()
    {
        HealthComponent health = GameContext.Instance.City.GetComponent<HealthComponent>();
        if (health.IsDead())
        {
            SetCurrentState(State.GameOverWin);
        }
        else
        {
            EventTimelineManager.AdvanceCurrentTimeline();
        }
    }

    #endregion

    #region State Changes

    /// <summary>
    /// Plays the HUD intro and waits for OnHUDIntroAnimationFinished before announcing the game
    /// start.
    /// </summary>
    private IEnumerator OnIntro()
    {
        yield return new WaitForSeconds(HUDIntroStartDelay);
        HUDAnimator.Play("hud_in");
        yield return StartCoroutine(SignalWatcher.Wait("OnHUDIntroAnimationFinished", 1));

        if (OnGameStartEvent != null)
        {
            OnGameStartEvent();
        }

        PersistentObjectComponent<AudioManager>.Instance.PlaySFX("BattleAudio:SFX/Battle/Fight");

        yield return new WaitForSeconds(HUDIntroFinishedDelay);
        SetCurrentState(State.DecideTurns);

		// Runs after SetCurrentState, so unless a NUF popup held it, the DecideTurns handler and
		// the first turn's start have already begun when recording starts.
		PersistentObjectComponent<ReplayKitManager>.Instance.StartRecording();
    }

    /// <summary>
    /// Initialises turn order, the recorder and the NUF controller once, before the first turn;
    /// later turns enter through StartTurn and skip this.
    /// </summary>
    private IEnumerator OnDecideTurns()
    {
        TurnController.Initialise();
        BattleRecorder.Initialise();
        GameContext.Instance.NUFController.Initialise();
        SetCurrentState(State.StartFirstTurn);
        yield return null;
    }

    private IEnumerator OnStartTurn()
    {
        // Clears the attack gate each turn, so a win is declared only after this turn's attack or
        // Megazone effect finishes.
        m_gameOverAttackAnimationFinished = false;

        GameContext context = GameContext.Instance;
        context.AttackDeck.StartTurn();
        context.DefenseDeck.StartTurn();
        context.ElementManager.StartTurn();
        
        SelectedAction = MonsterAction.None;

        // Waits on OnStartTurnFinished, which OnCardDealtAnimationFinished activates.
        yield return StartCoroutine(SignalWatcher.Wait("OnStartTurnFinished", 2));
        SetCurrentState(State.MonsterActivateHandSkills);
    }

    /// <summary>
    /// Runs the attack deck's start-of-turn effects in a fixed order, element change, catch-ups,
    /// hand skills, combust, each waiting for its callback before the next starts. The monster deck
    /// goes first here whatever the turn order, and OnCityActivateHandSkills repeats it for the
    /// defense deck.
    /// </summary>
    private IEnumerator OnMonsterActivateHandSkills()
    {
        GameContext context = GameContext.Instance;

        //ELEMENT CHANGE
        context.AttackDeck.ActivateElementChange();
        yield return StartCoroutine(SignalWatcher.Wait("OnElementChangeHandSkillsActivated", 1));

        //CATCH UPS
        context.AttackDeck.ActivateCatchups();
        yield return StartCoroutine(SignalWatcher.Wait("OnCatchupsActivated", 1));

        //HAND SKILLS
        context.AttackDeck.ActivateHandSkills();
        yield return StartCoroutine(SignalWatcher.Wait("OnHandSkillsActivated", 1));

        //COMBUST
        context.AttackDeck.TickCombust();
        yield return StartCoroutine(SignalWatcher.Wait("OnActivateCombusts", 1));

        SetCurrentState(State.CityActivateHandSkills);
    }

    /// <summary>
    /// Reuses the monster phase's signal names; that phase has finished all its waits before this
    /// state is set.
    /// </summary>
    private IEnumerator OnCityActivateHandSkills()
    {
        GameContext context = GameContext.Instance;

        //ELEMENT CHANGE
        context.DefenseDeck.ActivateElementChange();
        yield return StartCoroutine(SignalWatcher.Wait("OnElementChangeHandSkillsActivated", 1));

        //CATCH UPS
        context.DefenseDeck.ActivateCatchups();
        yield return StartCoroutine(SignalWatcher.Wait("OnCatchupsActivated", 1));

        //HAND SKILLS
        context.DefenseDeck.ActivateHandSkills();
        yield return StartCoroutine(SignalWatcher.Wait("OnHandSkillsActivated", 1));

        //COMBUST
        context.DefenseDeck.TickCombust();
        yield return StartCoroutine(SignalWatcher.Wait("OnActivateCombusts", 1));

        SetCurrentState(State.SelectAction);
    }


    /// <summary>
    /// Entry to the choice pair: starts whichever side acts first.
    /// </summary>
    private IEnumerator OnSelectAction()
    {
        SetCurrentStateByTurn(State.MonsterSelectAction, State.CitySelectAction, State.ActivatePlaySkills);
        yield return null;
    }

    /// <summary>
    /// Prepares the choice and stops; the state stays MonsterSelectAction until ChooseCard or
    /// ChooseMegazone is called.
    /// </summary>
    private IEnumerator OnMonsterSelectAction()
    {
        GameContext context = GameContext.Instance;
        context.AttackDeck.OnMonsterSelectAction();
        context.MegazonePointManager.OnMonsterSelectActionStarted();
        yield return null;
    }

    /// <summary>
    /// The city chooses automatically after CitySelectActionDelay and advances once the defense
    /// selection signal arrives.
    /// </summary>
    private IEnumerator OnCitySelectAction()
    {
        yield return new WaitForSeconds(CitySelectActionDelay);
        
        GameContext.Instance.DefenseDeck.ChooseCard();
        yield return StartCoroutine(SignalWatcher.Wait("OnDefenseCardSelected", 2));
        SetCurrentStateByTurn(State.MonsterSelectAction, State.CitySelectAction, State.ActivatePlaySkills);
        yield return null;
    }

    /// <summary>
    /// A Stealth defense card is revealed before play skills run, in either turn order.
    /// </summary>
    private IEnumerator OnActivatePlaySkills()
    {
		GameContext context = GameContext.Instance;

        DefenseCardPopulator populator = context.DefenseDeck.CurrentCard.GetComponent<DefenseCardPopulator>();
        Data.DefenseCard defenseCard = populator.DefenseCard;
        if (defenseCard.HandSkill.Type == Data.HandSkillType.Stealth)
        {
            populator.Stealthed = false;
        }

        // When the static GameDeck.SimultaneousActivatePlaySkills returns true, the per-side
        // play-skill states are skipped and the battle starts at once.
        if (GameDeck.SimultaneousActivatePlaySkills())
        {
            SetCurrentState(State.StartBattle);
        }
        else
        {
            SetCurrentStateByTurn(State.MonsterActivatePlaySkills, State.CityActivatePlaySkills, State.StartBattle);
        }
        yield return null;
    }

    private IEnumerator OnMonsterActivatePlaySkills()
    {
        GameContext context = GameContext.Instance;
        // The wait happens only when ActivatePlaySkills returns true; on false the pair advances
        // at once and no OnPlaySkillsActivated signal is expected.
        if (context.AttackDeck.ActivatePlaySkills())
        {
            yield return StartCoroutine(SignalWatcher.Wait("OnPlaySkillsActivated", 1));
        }

        SetCurrentStateByTurn(State.MonsterActivatePlaySkills, State.CityActivatePlaySkills, State.StartBattle);
		yield return null;
    }

    private IEnumerator OnCityActivatePlaySkills()
    {
        GameContext context = GameContext.Instance;
        if (context.DefenseDeck.ActivatePlaySkills())
        {
            yield return StartCoroutine(SignalWatcher.Wait("OnPlaySkillsActivated", 1));
        }

        SetCurrentStateByTurn(State.MonsterActivatePlaySkills, State.CityActivatePlaySkills, State.StartBattle);
        yield return null;
    }


    private IEnumerator OnStartBattle()
    {
        GameContext context = GameContext.Instance;
        GameAttackDeck attackDeck = context.AttackDeck;
        GameDefenseDeck defenseDeck = context.DefenseDeck;

		// Runs before IsMonsterFirst is read at the end of this handler, so any change it makes to
		// turn order governs the attack order.
		TurnController.PerformHasteSwap();

		// Fast forward is allowed only while the elemental comparison and the attack flows play;
		// the other battle steps turn it back off.
		FastForwarder.AllowFastForward = true;
		context.ElementManager.Compare(attackDeck.CurrentCard, defenseDeck.CurrentCard);
		context.HUD.AttaboyManager.CardNameAttaboys.HideAll();
        yield return StartCoroutine(SignalWatcher.Wait("OnElementalComparisonFinished", 1));

		FastForwarder.AllowFastForward = false;
		DynamicCamera.Play("game_camera_zoom_out");

        // With Megazone there is no chosen attack card to move.
        if (SelectedAction == MonsterAction.Card)
        {
            attackDeck.GetComponent<AttackDeckAnimations>().MoveChosenCard();
        }

        defenseDeck.GetComponent<DefenseDeckAnimations>().MoveChosenCard();

        HUDAnimator.Play("monsterhud_out");
        HUDAnimator.Play("cityhud_out");

        // The count of 2 matches the two HUD animations started above.
        yield return StartCoroutine(SignalWatcher.Wait("OnHUDOutAnimationFinished", 2));

        // Monster first runs MonsterStartInteraction, MonsterEndInteraction, MonsterAttack,
        // CityAttack, then DeactivateHandSkills; city first runs CityAttack, then the monster's
        // three states, then DeactivateHandSkills.
        if (TurnController.IsMonsterFirst)
        {
            SetCurrentState(State.MonsterStartInteraction);
        }
        else
        {
            SetCurrentState(State.CityAttack);
        }
    }

    /// <summary>
    /// With SelectedAction still None neither branch runs and the state stays here.
    /// </summary>
    private IEnumerator OnStartInteraction()
    {
		FastForwarder.AllowFastForward = false;
		GameContext context = GameContext.Instance;

        if (SelectedAction == MonsterAction.Card)
        {
            bool executedInteraction = context.InteractionsManager.ExecuteInteraction(GameContext.Instance.AttackDeck.CurrentCard);
            context.Monster.PlayAttackChargeAnimation();
            
			// A card interaction that did not execute still ends after 0.2 seconds, so the attack
			// follows without one.
			if (!executedInteraction)
            {
                yield return new WaitForSeconds(0.2f);
                EndInteraction();
            }
        }
        else if (SelectedAction == MonsterAction.Megazone)
        {
            // The Megazone path does not call EndInteraction here.
            context.InteractionsManager.ExecuteMegazone();
        }

        yield return null;
    }

    private IEnumerator OnEndInteraction()
    {
        // Megazone points are filled only after a card interaction, from its InteractionResult.
        if (SelectedAction != MonsterAction.Megazone)
        {
            GameContext context = GameContext.Instance;
            InteractionResult result = context.InteractionsManager.InteractionResult;
            context.MegazonePointManager.OnInteractionComplete(result);
            yield return StartCoroutine(SignalWatcher.Wait("OnMegazonePointsFilled", 1));
        }
        
        SetCurrentState(State.MonsterAttack);
        yield return null;
    }

    private IEnumerator OnMonsterAttack()
    {
		FastForwarder.AllowFastForward = true;
		EventTimelineManager manager = GetComponent<EventTimelineManager>();

        // Each flow signal is waited on with a count of 3, and this class activates each from
        // three places: the timeline-finished hook, the execute or hit animation callback and the
        // effect-finished callback.
        if (SelectedAction == MonsterAction.Card)
        {
            manager.StartTimeline("MonsterAttackFlow");
            yield return StartCoroutine(SignalWatcher.Wait("MonsterAttackFlow", 3));
        }
        else
        {
            manager.StartTimeline("MonsterMegazoneFlow");
            yield return StartCoroutine(SignalWatcher.Wait("MonsterMegazoneFlow", 3));
        }

        yield return new WaitForSeconds(MonsterAttackEndDelay);
        // The monster hands over to the city's attack only when it went first; otherwise both
        // sides have attacked.
        if (TurnController.IsMonsterFirst)
        {
            SetCurrentState(State.CityAttack);
        }
        else
        {
            SetCurrentState(State.DeactivateHandSkills);
        }
    }

    private IEnumerator OnCityAttack()
    {
		FastForwarder.AllowFastForward = true;
		EventTimelineManager manager = GetComponent<EventTimelineManager>();
        manager.StartTimeline("CityAttackFlow");
        yield return StartCoroutine(SignalWatcher.Wait("CityAttackFlow", 3));

        yield return new WaitForSeconds(CityAttackEndDelay);
        // Uses IsCityFirst rather than the negation of IsMonsterFirst; the city hands over to the
        // monster's interaction only when it went first.
        if (TurnController.IsCityFirst)
        {
            SetCurrentState(State.MonsterStartInteraction);
        }
        else
        {
            SetCurrentState(State.DeactivateHandSkills);
        }
    }


    /// <summary>
    /// Tears down the round in a fixed order with both decks at each step: deactivate hand skills,
    /// discard, camera and HUD back in, remove combust-dead cards, clean up. Each wait uses a count
    /// of 2, one per deck or per HUD animation.
    /// </summary>
    private IEnumerator OnDeactivateHandSkills()
    {
		// Clears a pending fast-forward request as well as the permission.
		FastForwarder.RequestFastForward = false;
		FastForwarder.AllowFastForward = false;
		GameContext context = GameContext.Instance;
        GameAttackDeck attackDeck = context.AttackDeck;
        GameDefenseDeck defenseDeck = context.DefenseDeck;

        attackDeck.DeactivateHandSkills();
        defenseDeck.DeactivateHandSkills();

        yield return StartCoroutine(SignalWatcher.Wait("OnHandSkillsDeactivated", 2));

        attackDeck.DiscardCard();
        defenseDeck.DiscardCard();

        yield return StartCoroutine(SignalWatcher.Wait("OnDiscardAnimationFinished", 2));

        DynamicCamera.Play("game_camera_zoom_in");
        ShowHandCards(attackDeck, "gamecard_lighten");
        ShowHandCards(defenseDeck, "gamecard_lighten");

        HUDAnimator.Play("monsterhud_in");
        HUDAnimator.Play("cityhud_in");

        yield return StartCoroutine(SignalWatcher.Wait("OnHUDInAnimationFinished", 2));

        attackDeck.DeactivateCombust();
        defenseDeck.DeactivateCombust();

        yield return StartCoroutine(SignalWatcher.Wait("OnCombustDeadCardsRemoved", 2));

        attackDeck.Cleanup();
        defenseDeck.Cleanup();
        
        SetCurrentState(State.StatusCheck);
    }

    /// <summary>
    /// Plays the animation on each occupied hand slot; empty locators are skipped.
    /// </summary>
    private void ShowHandCards(GameDeck deck, string animation)
    {
        foreach (CardLocator locator in deck.Locators)
        {
            if (locator.Card != null)
            {
                locator.Card.GetComponent<Animator>().Play(animation);
            }
        }
    }

    /// <summary>
    /// Passes CityStatusCheck in the monster slot, so when IsMonsterFirst is true the city's check
    /// runs first; each check ends through OnTimelineFinished when its status flow completes.
    /// </summary>
    private IEnumerator OnStatusCheck()
    {
        SetCurrentStateByTurn(State.CityStatusCheck, State.MonsterStatusCheck, State.EndTurn);
        yield return null;
    }

    /// <summary>
    /// Only starts the timeline; OnTimelineFinished moves on when it ends.
    /// </summary>
    private IEnumerator OnMonsterStatusCheck()
    {
        EventTimelineManager manager = GetComponent<EventTimelineManager>();
        manager.StartTimeline("MonsterStatusFlow");
        yield return null;
    }

    private IEnumerator OnCityStatusCheck()
    {
        EventTimelineManager manager = GetComponent<EventTimelineManager>();
        manager.StartTimeline("CityStatusFlow");
        yield return null;
    }

    /// <summary>
    /// Ends the turn on the recorder, turn order, both decks, elements and both combatants, then
    /// loops to StartTurn after EndTurnDelay; StartTurn differs from EndTurn, so SetCurrentState
    /// runs its handler.
    /// </summary>
    private IEnumerator OnEndTurn()
    {
		BattleRecorder.OnEndTurn();
		GameContext context = GameContext.Instance;
		TurnController.EndTurn();
		context.AttackDeck.EndTurn();
		context.DefenseDeck.EndTurn();
		context.ElementManager.EndTurn();
		context.Monster.EndTurn();
		context.City.EndTurn();
        yield return new WaitForSeconds(EndTurnDelay);
        SetCurrentState(State.StartTurn);
    }

    /// <summary>
    /// Waits for both the monster's win animation and the attack effect that set the gate this
    /// turn, then adds GameOverWinDelay before raising the game-over events.
    /// </summary>
    private IEnumerator OnGameOverWin()
    {
		FastForwarder.AllowFastForward = false;
		
        MonsterAnimation monsterAnimation = GameContext.Instance.Monster.GetComponent<MonsterAnimation>();
        monsterAnimation.PlayWin();

        while (!m_gameOverMonsterAnimationFinished || !m_gameOverAttackAnimationFinished)
        {
            yield return null;
        }
		
        yield return new WaitForSeconds(GameOverWinDelay);
        OnGameOver();
    }

    /// <summary>
    /// A loss waits only for the monster's lose animation, with no extra delay.
    /// </summary>
    private IEnumerator OnGameOverLose()
    {
		FastForwarder.AllowFastForward = false;
        
        MonsterAnimation monsterAnimation = GameContext.Instance.Monster.GetComponent<MonsterAnimation>();
        monsterAnimation.PlayLose();

        while (!m_gameOverMonsterAnimationFinished)
        {
            yield return null;
        }

        OnGameOver();
    }

    /// <summary>
    /// Raises the general event, then the win or lose event chosen by CurrentState, which stays
    /// locked to the game-over state that led here.
    /// </summary>
    private void OnGameOver()
    {
		if (OnGameOverEvent != null)
		{
		    OnGameOverEvent();
		}

		if (OnGameOverWinEvent != null && CurrentState == State.GameOverWin)
		{
		    OnGameOverWinEvent();
		}
		
        if (OnGameOverLoseEvent != null && CurrentState == State.GameOverLose)
		{
		    OnGameOverLoseEvent();
		}
    }

    /// <summary>
    /// Sets the flag both game-over handlers poll each frame.
    /// </summary>
    public void OnGameOverAnimationFinish()
    {
        m_gameOverMonsterAnimationFinished = true;
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Each callback below activates the signal a handler waits on; the signal string, not the
    /// method name, is what must match the Wait call.
    /// </summary>
    public void OnHUDIntroAnimationFinished()
    {
        SignalWatcher.Activate("OnHUDIntroAnimationFinished");
    }

    public void OnDynamicCameraZoomInFinished()
    {

    }

    public void OnDynamicCameraZoomOutFinished()
    {

    }



    public void OnHandDealtAnimationFinished()
    {
        SignalWatcher.Activate("OnStartFirstTurnFinished");
    }

    public void OnCatchupsActivated()
    {
        SignalWatcher.Activate("OnCatchupsActivated");
    }

    public void OnHandSkillsActivated()
    {
        SignalWatcher.Activate("OnHandSkillsActivated");
    }

    public void OnElementChangeHandSkillsActivated()
    {
        SignalWatcher.Activate("OnElementChangeHandSkillsActivated");
    }

    public void OnHandSkillsDeactivated()
    {
        SignalWatcher.Activate("OnHandSkillsDeactivated");
    }
	
	/// <summary>
	/// Activates the same signal as OnHandSkillsDeactivated, so a skipped deactivation still counts
	/// toward the wait for two in OnDeactivateHandSkills.
	/// </summary>
	public void OnHandSkillsDeactivatedSkipped()
    {
        SignalWatcher.Activate("OnHandSkillsDeactivated");
    }

    public void OnPlaySkillsActivated()
    {
        SignalWatcher.Activate("OnPlaySkillsActivated");
    }


    public void OnCardDealtAnimationFinished()
    {
        SignalWatcher.Activate("OnStartTurnFinished");
    }

    public void OnDefenseCardUnstealthed()
    {
        
    }

    public void OnCardCombustAnimationFinished()
    {
        SignalWatcher.Activate("OnActivateCombusts");
    }

    public void OnAttackCardSelectedAnimationFinished()
    {
        SignalWatcher.Activate("OnAttackCardSelected");
    }

    public void OnDefenseCardSelectedAnimationFinished()
    {
        SignalWatcher.Activate("OnDefenseCardSelected");
    }

    /// <summary>
    /// Routes by deck type to the selection callbacks by method name at end of frame, so renaming
    /// those two methods breaks this path; any other deck type only logs an error and sends no
    /// signal.
    /// </summary>
    public void OnExperienceBoostAnimationFinished(GameDeck deck)
    {
        if (deck is GameAttackDeck)
        {
            Utilities.InvokeEndOfFrame(this, "OnAttackCardSelectedAnimationFinished");
        }
        else if (deck is GameDefenseDeck)
        {
            Utilities.InvokeEndOfFrame(this, "OnDefenseCardSelectedAnimationFinished");
        }
        else
        {
            Debug.LogError("Invalid deck object specified");
        }
    }

    public void OnElementalComparisonFinished()
    {
        SignalWatcher.Activate("OnElementalComparisonFinished");
    }

    public void OnMegazonePointsFilled()
    {
        SignalWatcher.Activate("OnMegazonePointsFilled");
    }

    public void OnHUDOutAnimationFinished()
    {
        SignalWatcher.Activate("OnHUDOutAnimationFinished");
    }

    public void OnHUDInAnimationFinished()
    {
        SignalWatcher.Activate("OnHUDInAnimationFinished");
    }

    public void OnCombustDeadCardsRemoved()
    {
        SignalWatcher.Activate("OnCombustDeadCardsRemoved");
    }

	public void OnDiscardAnimationFinished()
	{
        SignalWatcher.Activate("OnDiscardAnimationFinished");
	}

    public void OnMonsterAttackExecuteAnimationFinished()
    {
        SignalWatcher.Activate("MonsterAttackFlow");
    }

    /// <summary>
    /// Besides the flow signal, plays the monster's attack-end animation and opens the attack gate
    /// for OnGameOverWin.
    /// </summary>
    public void OnMonsterAttackEffectFinished()
    {
        SignalWatcher.Activate("MonsterAttackFlow");
        MonsterAnimation monsterAnimation = GameContext.Instance.Monster.GetComponent<MonsterAnimation>();
        monsterAnimation.PlayAttackEndAnimation();
        m_gameOverAttackAnimationFinished = true;
    }

    public void OnMonsterHitExecuteAnimationFinished()
    {
        SignalWatcher.Activate("CityAttackFlow");
    }

    public void OnCityAttackEffectFinished()
    {
        SignalWatcher.Activate("CityAttackFlow");
    }

    public void OnMonsterMegazoneAnimationFinished()
    {
        SignalWatcher.Activate("MonsterMegazoneFlow");
    }

    /// <summary>
    /// The Megazone counterpart also opens the attack gate.
    /// </summary>
    public void OnMegazoneEffectFinished()
    {
        SignalWatcher.Activate("MonsterMegazoneFlow");
        m_gameOverAttackAnimationFinished = true;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Read-only from outside; changes go through SetCurrentState so the game-over lock and handler
    /// start apply.
    /// </summary>
    public State CurrentState
    {
        get
        {
            return m_currentState;
        }
    }
    #endregion



}
