/*
 * Sets up the player's monster for a battle and keeps its look in step with battle state. Awake
 * picks the profile's monster and creates its battle model under this object. It then loads the
 * monster's audio library and portraits and connects the required health, targeting, animation,
 * attack and megazone components to that model. Start sets the first idle pose and portrait,
 * starts the music, adds the monster's stat buffs against the city, and subscribes to buff and
 * health events. Those callbacks refresh pose, portrait and health bar, and create or remove
 * poison particles. The public methods let the battle flow play attack, hit and damage feedback
 * and end the monster's turn.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;
using System;

[RequireComponent(typeof(MonsterAnimation))]
[RequireComponent(typeof(HealthComponent))]
[RequireComponent(typeof(TargetableComponent))]
public class GameMonster : MonoBehaviour
{
	public MonsterGraphicsLibrary MonsterGraphics;
	public MonsterModelsLibrary MonsterModels;
	public MonsterAudioLibrary MonsterAudio;
	
	/// <summary>
	/// Profile monster used for this battle, fixed in Awake; every stat, asset and audio lookup
	/// below reads it.
	/// </summary>
	public Profile.ProfileMonster Monster { get; private set; }
	
	private GameObject MonsterObject 					{ get; set; }
	private MonsterBattlePortraits Portraits 			{ get; set; }
	
	public Image Portrait;
	public Image PortraitBackground;
	public GameObject PoisonParticlesTemplate;
	
	/// <summary>
	/// Single poison particle instance, or null when none is shown; the callbacks test it for null
	/// to decide whether to create or destroy it.
	/// </summary>
	private GameObject PoisonParticles 					{ get; set; }
	
	void Awake()
	{
		// Registers this instance on the shared GameContext; OnDestroy clears the reference again.
		GameContext.Instance.Monster = this;
		Monster = Profile.PlayerProfile.Monster;
		// With no monster set on the profile, falls back to the entry at index 3 of the profile's
		// monster array.
		if (Monster == null)
		{
			Monster = Profile.PlayerProfile.MonsterArray[3];
		}
		
		QualityBasedPrefabResource prefabResource = MonsterModels[Monster.MonsterID].BattleModel;
		GameObject prefab = prefabResource.LoadAs<GameObject>();
		MonsterObject = (GameObject)GameObject.Instantiate(prefab);
		// worldPositionStays is false, so the model keeps its prefab-local transform relative to
		// this object.
		MonsterObject.transform.SetParent(transform, false);
		
		// OnDestroy builds the library name with the same format and Monster.MonsterID, so load
		// and unload refer to the same library.
		PersistentObjectComponent<AudioManager>.Instance.LoadLibrary(string.Format("Monster{0}Audio", Monster.MonsterID));
		
		Portraits = MonsterGraphics[Monster.MonsterID].BattlePortraits;
		// All three portrait sprites are loaded here, so SetPortraitState can switch between them
		// later.
		Portraits.Default.LoadAs<Sprite>(true);
		Portraits.LowHP.LoadAs<Sprite>(true);
		Portraits.Debuffed.LoadAs<Sprite>(true);
		
		PortraitBackground.sprite = MonsterGraphics[Monster.MonsterID].BattlePortraitBackground;
		
		HealthComponent health = gameObject.GetComponent<HealthComponent>();
		health.MaxHealth = Monster.Health;
		health.CurrentHealth = health.MaxHealth;
		
		TargetableComponent target = gameObject.GetComponent<TargetableComponent>();
		target.Health = health;
		target.BuffList = gameObject.GetComponent<BuffList>();
		target.CriticalHitMultiplier = Monster.CriticalDmg;
		
		MonsterAnimation animation = gameObject.GetComponent<MonsterAnimation>();
		// Animator and Target must be set here, before Start, because Start and every event
		// callback call MonsterAnimation methods that read both.
		animation.Animator = MonsterObject.GetComponentInChildren<Animator>();
		animation.Target = target;
		
		// Hook audio event library path to animations
		AnimStateSFX[] behaviours = animation.Animator.GetBehaviours<AnimStateSFX>();
		foreach (AnimStateSFX state in behaviours)
		{
			// Every SFX behaviour on the model's animator gets the same event path prefix, made of
			// the per-monster audio library name and its SFX folder.
			state.EventPath = string.Format("Monster{0}Audio:SFX/Monsters/Monster_{0}/", Monster.MonsterID);
		}
		
		MonsterAttackAnimation attackAnimation = gameObject.GetComponent<MonsterAttackAnimation>();
		// The locator sits on the instantiated model, so it can only be found after the model is
		// created above.
		attackAnimation.MonsterLocator = MonsterObject.GetComponentInChildren<MonsterAttackLocator>();
		
		MegazoneEffects megazoneEffects = gameObject.GetComponent<MegazoneEffects>();
		megazoneEffects.MegazoneVFX = MonsterModels[Monster.MonsterID].MegazoneVFX;
		megazoneEffects.Load();
	}
	
	void OnDestroy()
	{
		GameContext context = GameContext.Instance;
		if (context != null)
		{
			context.Monster = null;
		}
		
		// Unloading is skipped when the persistent audio manager no longer exists.
		if (PersistentObjectComponent<AudioManager>.Exists())
		{
			PersistentObjectComponent<AudioManager>.Instance.UnloadLibrary(string.Format("Monster{0}Audio", Monster.MonsterID));
		}
	}
	
	// Use this for initialization
	void Start()
	{
		MonsterAnimation animation = gameObject.GetComponent<MonsterAnimation>();
		animation.SetIdleState();
		animation.SetPortraitState(Portrait, Portraits);
		
		// Monster.Index goes through the int indexer, which casts it to Data.MonsterID; the music
		// event is played from the GlobalAudio library.
		PersistentObjectComponent<AudioManager>.Instance.PlayMusic( "GlobalAudio:" + MonsterAudio[Monster.Index].BackgroundMusic, true, false	);
		
		GameContext context = GameContext.Instance;
		
		// All monster buffs share this context: the monster is User, the city is Target, and
		// Origin marks them as monster buffs.
		BuffContext bcx = new BuffContext();
		bcx.GlobalEffects = context.EffectFactory.GetComponent<BuffList>();
		bcx.User = gameObject.GetComponent<TargetableComponent>();
		bcx.Target = context.City.GetComponent<TargetableComponent>();
		bcx.Origin = Buff.BuffOrigin.Monster;
		
		CriticalBuff criticalChance = new CriticalBuff(bcx, Monster.CriticalChance);
		bcx.User.BuffList.AddBuff(criticalChance);
		
		// Adds one elemental buff for each value of Element, each with the monster's multiplier
		// for that element.
		foreach (Element element in Enum.GetValues(typeof(Element)))
		{
			ElementalBuff elementalBuff = new ElementalBuff(bcx, element, Monster.ElementMultiplier(element));
			bcx.User.BuffList.AddBuff(elementalBuff);
		}
		
		MegazonePointBuff megazoneBuff = new MegazonePointBuff(bcx, Monster.MegazoneChargeRate);
		bcx.User.BuffList.AddBuff(megazoneBuff);
		
		InteractionBuff interactionBuff = new InteractionBuff(bcx, Monster.InteractionBuff);
		bcx.User.BuffList.AddBuff(interactionBuff);
		
		BuffEventManager buffEvents = GameContext.Instance.BuffEventManager;
		// From here on, buff activations, deactivations and ticks reach the callbacks below, which
		// act only on negative buffs targeting this monster.
		buffEvents.OnActivationEvent += OnEffectActivationEvent;
		buffEvents.OnDeactivationEvent += OnEffectDeactivationEvent;
		buffEvents.OnTickEvent += OnEffectTickEvent;
		
		HealthComponent health = gameObject.GetComponent<HealthComponent>();
		health.OnHealthChanged += OnHealthChanged;
	}
	
	public void PlayAttackChargeAnimation()
	{
		MonsterAnimation animation = gameObject.GetComponent<MonsterAnimation>();
		animation.PlayAttackChargeAnimation();
	}
	
	public void PlayAttackExecuteAnimation()
	{
		MonsterAnimation animation = gameObject.GetComponent<MonsterAnimation>();
		
		InteractionResult result = GameContext.Instance.InteractionsManager.InteractionResult;
		animation.SetAttackFeedbackState(result);
		
		animation.PlayAttackExecuteAnimation();
	}
	
	// Health callback
	private void OnHealthChanged( HealthComponent health, int delta )
	{
		MonsterAnimation animation = gameObject.GetComponent<MonsterAnimation>();
		
		animation.SetPortraitState(Portrait, Portraits);
		animation.SetIdleState();
		
		HealthAnimationComponent healthanim = gameObject.GetComponent<HealthAnimationComponent>();
		healthanim.SetHealthBarState(animation.Target, animation.LowHealthPercentage);
		
		// Death removes the poison particles, even while the negative buff is still active.
		if (health.IsDead() && PoisonParticles != null)
		{
			Destroy(PoisonParticles);
			PoisonParticles = null;
		}
	}
	
	// Effect event callbacks
	private void OnEffectActivationEvent( Buff buff, BuffContext context )
	{
		// Positive buffs and buffs whose target is not this monster are ignored.
		if (buff.Type == Buff.BuffType.Negative && context.Target.gameObject == gameObject)
		{
			//set effect animation
			MonsterAnimation animation = gameObject.GetComponent<MonsterAnimation>();
			animation.SetIdleState();
			animation.SetPortraitState(Portrait, Portraits);

			HealthAnimationComponent healthanim = gameObject.GetComponent<HealthAnimationComponent>();
			healthanim.SetHealthBarState(animation.Target, animation.LowHealthPercentage);
			healthanim.SetPoisonState(animation.Target, true);

			// A second negative buff reuses the existing particles instead of creating more.
			if (PoisonParticles == null)
			{
				MonsterAttackLocator locator = gameObject.GetComponentInChildren<MonsterAttackLocator>();

				PoisonParticles = (GameObject)GameObject.Instantiate(PoisonParticlesTemplate);
				PoisonParticles.transform.SetParent(locator.PoisonLocator, false);

				// Switching off and then on leaves the instance active even if the template was
				// saved inactive, and runs OnEnable on its components.
				PoisonParticles.SetActive(false);
				PoisonParticles.SetActive(true);
			}
		}
	}
	
	private void OnEffectDeactivationEvent( Buff buff, BuffContext context )
	{
		if (buff.Type == Buff.BuffType.Negative && context.Target.gameObject == gameObject)
		{
			//set default animation
			MonsterAnimation animation = gameObject.GetComponent<MonsterAnimation>();
			animation.SetIdleState();
			animation.SetPortraitState(Portrait, Portraits);

			HealthAnimationComponent healthanim = gameObject.GetComponent<HealthAnimationComponent>();
			healthanim.SetHealthBarState(animation.Target, animation.LowHealthPercentage);

			if (PoisonParticles != null)
			{
				Destroy(PoisonParticles);
				PoisonParticles = null;
			}
		}
	}
	
	private void OnEffectTickEvent( Buff buff, BuffContext context )
	{
		if (buff.Type == Buff.BuffType.Negative && context.Target.gameObject == gameObject)
		{
			//set poison animation
			MonsterAnimation animation = gameObject.GetComponent<MonsterAnimation>();
			// Each tick jumps straight to the hit01 state, without the random hit choice of
			// PlayHitAnimation.
			animation.ForceHitAnimation();
		}
	}
	
	public void PlayMonsterHit()
	{
		// Invoke finds the method by its name string, so renaming OnMonsterHitFinished means
		// changing this string; the timeline advances 0.25 s later.
		Invoke("OnMonsterHitFinished", 0.25f);
	}
	
	void OnMonsterHitFinished()
	{
		GameContext.Instance.Controller.EventTimelineManager.AdvanceCurrentTimeline();
	}
	
	public void PlayDamageAttaboys()
	{
		GameContext context = GameContext.Instance;
		
		// The damage shown comes from the play-skill effect of the defense deck's current card.
		GameObject attackCardObject = context.DefenseDeck.CurrentCard;
		BattleEffect battleEffect = attackCardObject.GetComponent<EffectContainer>().PlaySkill;
		HUDDamageAttaboys attaboys = context.HUD.AttaboyManager.MonsterDamageAttaboys;
		
		// The damage number always plays, then at most one feedback follows, in this priority:
		// saviour, drain thief, critical hit, blocked poison. A critical hit that dealt 0 damage
		// falls through to the poison check.
		attaboys.PlayNormal(battleEffect.CalculatedDamage);
		
		if (battleEffect.Saviour)
		{
			attaboys.PlayBlocked();
		}
		else if (battleEffect.DrainThief)
		{
			attaboys.PlayDrainStolen();
		}
		else if (battleEffect.CriticalHit && battleEffect.CalculatedDamage > 0)
		{
			attaboys.PlayFeedback(HUDDamageAttaboys.Feedback.Critical);
		}
		else if (battleEffect.Context.Target.BuffList.Contains<PoisonBlockerBuff>()
			&& battleEffect.Effect.EffectDefinition.Type.IsPoison())
		{
			attaboys.PlayPoisonBlocked();
		}
	}
	
	public void EndTurn()
	{
		// Deactivates any provoke, saviour, drain-thief or poison-blocker buff that is present,
		// and only then runs RemoveExpiredBuffs.
		BuffList buffList = GetComponent<BuffList>();
		
		ProvokeBuff provokeBuff = buffList.Get<ProvokeBuff>();
		if (provokeBuff != null)
		{
			provokeBuff.Deactivate();
		}

		SaviourBuff saviourBuff = buffList.Get<SaviourBuff>();
		if (saviourBuff != null)
		{
			saviourBuff.Deactivate();
		}

		DrainThiefBuff drainThief = buffList.Get<DrainThiefBuff>();
		if (drainThief != null)
		{
			drainThief.Deactivate();
		}
		
		PoisonBlockerBuff poisonBlocker = buffList.Get<PoisonBlockerBuff>();
		if (poisonBlocker != null)
		{
			poisonBlocker.Deactivate();
		}
		
		buffList.RemoveExpiredBuffs();
	}
}
