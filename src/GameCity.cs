/*
 * Drives the player's city during a battle: its stats, its reactions to health changes, and its
 * hit and defeat effects. Awake registers the city in GameContext and chooses its state. That
 * state is the opponent's from the current match, or built-in defaults, and it is replaced by the
 * player's own profile when fighting one's own defense deck. Awake then sets up the health and
 * targetable components from that state. Start adds the city's critical and rarity buffs and
 * listens to buff events. Health changes drive the low-HP, recovery and defeat effects, and a
 * played hit advances the event timeline shortly afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameCity : MonoBehaviour
{
    #region Fenvitro Inspector Objects
    // Dynamic object spawner
    public DeferredInstantiation DynamicObjects;
    /// <summary>
    /// Library of effect resources; GetRandomResource returns a random resource for each name it is
    /// given.
    /// </summary>
    public ResourceArrayLibrary CityHitLibrary;

    // our animator for the mesh or whatnot
    public Animator CityAnimator;

    #endregion /Inspector Objects

    #region Fenvitro Properties
    /// <summary>
    /// Set by the JumbotronAnimator component once it finds this city. It may stay null, so every
    /// use checks it first.
    /// </summary>
    public Animator JumbotronAnimator { get; set; }
    #endregion /Properties

    #region Fenvitro Object References
    #endregion /Object References

    #region Fenvitro Internal Values
    /// <summary>
    /// Low-health threshold as a fraction of maximum health, compared with both the old and the new
    /// fraction in OnHealthChanged.
    /// </summary>
    public float LowHPPercentage;
    /// <summary>
    /// The low-HP and damage effect instances are kept so that a recovery or a defeat can stop
    /// them; each is null when not running.
    /// </summary>
    private GameObject LowHPEffect { get; set; }
    private GameObject DamageEffect { get; set; }
    #endregion /Internal Values

    private CityLevelData m_data;

    /// <summary>
    /// Null until Awake. The level and stat properties below read it, so they are valid only after
    /// Awake.
    /// </summary>
    private MCTPublicUserState CityState = null;

    public int Level { get { return CityState.CityLevel; } }
    public int Health { get { return CityState.CityHealth; } }
    /// <summary>
    /// Both stats combine the state's upgrade levels with the curves from CityLevelData.
    /// </summary>
    private float CriticalDmg { get { return m_data.CriticalDmg(CityState.CriticalDmgLvl); } }
    private float CriticalChance { get { return m_data.CriticalChance(CityState.CriticalChanceLvl); } }
    public float RarityMultiplier(Data.CardRarity r) { return m_data.RarityMultiplier(r, CityState.GetRarityMultiplierLvl(r)); }

    void Awake()
    {
        GameContext.Instance.City = this;

        m_data = Data.Database.Instance.GetData<CityLevelData>();

        // Use the opponent's city state stored on the CurrentMatch singleton
        if (SceneLoaderMemory.CameFromMainMenu())
        {
            // May still be null, which falls through to the defaults below.
            CityState = PersistentObjectComponent<CurrentMatch>.Instance.OpponentUserState;
        }

        if (CityState == null)
        {
            CityState = new MCTPublicUserState();
            CityState.CityHealth = 2000;
            CityState.CityLevel = 1;
            CityState.CriticalChanceLvl = 1;
            CityState.CriticalDmgLvl = 1;
            CityState.RarityMultiplierLvlBronze = 1;
            CityState.RarityMultiplierLvlSilver = 1;
            CityState.RarityMultiplierLvlGold = 1;
            CityState.RarityMultiplierLvlDiamond = 1;
        }

        // Overrides whichever state was chosen, field by field. The profile's RarityMultiplierLvls
        // entries 0 to 3 map to Bronze, Silver, Gold and Diamond.
        if (Profile.PlayerSettings.Instance.Config.FightOwnDefenseDeck)
        {
            CityState.CityHealth = Profile.PlayerProfile.City.Health;
            CityState.CityLevel = Profile.PlayerProfile.City.Level;
            CityState.CriticalChanceLvl = Profile.PlayerProfile.City.CriticalChanceLvl;
            CityState.CriticalDmgLvl = Profile.PlayerProfile.City.CriticalDmgLvl;
            CityState.RarityMultiplierLvlBronze = Profile.PlayerProfile.City.RarityMultiplierLvls[0];
            CityState.RarityMultiplierLvlSilver = Profile.PlayerProfile.City.RarityMultiplierLvls[1];
            CityState.RarityMultiplierLvlGold = Profile.PlayerProfile.City.RarityMultiplierLvls[2];
            CityState.RarityMultiplierLvlDiamond = Profile.PlayerProfile.City.RarityMultiplierLvls[3];
        }

        // The city starts at full health equal to its state's CityHealth, for example 2000 with
        // the defaults.
        var health = gameObject.GetComponent<HealthComponent>();
        health.MaxHealth = Health;
        health.CurrentHealth = health.MaxHealth;
        health.OnHealthChanged += OnHealthChanged;

        var targetable = gameObject.GetComponent<TargetableComponent>();
        targetable.Health = health;
        targetable.BuffList = gameObject.GetComponent<BuffList>();
        // Read once here, so a later change to the critical damage level does not reach the
        // targetable.
        targetable.CriticalHitMultiplier = CriticalDmg;
    }

    void OnDestroy()
    {
        // GameContext.Instance may be null here, so the city reference is cleared only when a
        // context exists.
        var context = GameContext.Instance;
        if (context != null)
            context.City = null;
    }

    void Start()
    {
        // Distribute Buffs
        var context = GameContext.Instance;

        // The buffs are owned by the city as User and aimed at the monster, with the effect
        // factory's BuffList as the global list.
        var buffContext = new BuffContext();
        buffContext.GlobalEffects = context.EffectFactory.GetComponent<BuffList>();
        buffContext.User = gameObject.GetComponent<TargetableComponent>();
        buffContext.Target = context.Monster.GetComponent<TargetableComponent>();
        buffContext.Origin = Buff.BuffOrigin.City;

        var criticalBuff = new CriticalBuff(buffContext, CriticalChance);
        buffContext.User.BuffList.AddBuff(criticalBuff);

        // One RarityBuff per card rarity, each carrying that rarity's multiplier at the city's
        // level.
        foreach (Data.CardRarity r in Enum.GetValues(typeof(Data.CardRarity)))
        {
            var rarity = new RarityBuff(buffContext, r, RarityMultiplier(r));
            buffContext.User.BuffList.AddBuff(rarity);
        }

        // Buff listeners.
        var buffEvents = GameContext.Instance.BuffEventManager;

        // The manager reports changes to every buff, not only this city's, so the handlers filter
        // what they react to.
        buffEvents.OnActivationEvent += OnEffectActivationEvent;
        buffEvents.OnDeactivationEvent += OnEffectDeactivationEvent;
    }

    public void PlayCityHit()
    {
        // Two random effects and the hit animation start at once. The jumbotron reacts after 0.3
        // s, but the timeline advances after 0.25 s, before that trigger fires.
        DynamicObjects.Instantiate(CityHitLibrary.GetRandomResource("building_hit"));
        DynamicObjects.Instantiate(CityHitLibrary.GetRandomResource("city_hit_ground"));
        CityAnimator.SetTrigger("TriggerHit01");
        StartCoroutine(PlayJumbotronHit());
        // Invoke finds the method by name, so renaming OnCityHitFinished breaks this call without
        // a compile error.
        Invoke("OnCityHitFinished", 0.25f);
    }

    private System.Collections.IEnumerator PlayJumbotronHit()
    {
        yield return new WaitForSeconds(0.3f);

        if (this.JumbotronAnimator != null)
        {
            this.JumbotronAnimator.SetTrigger("triggerHit");
        }
    }

    public void CityHPMilestoneCheck()
    {
    }

    private void OnHealthChanged(HealthComponent health, int delta)
    {
        // Rebuilds the fraction before the change from the signed delta. Max 2000, current 400 and
        // delta −200 give (400 + 200) / 2000 = 0.3. With a threshold of 0.25 and a new fraction of
        // 0.2, this counts as a crossing into low HP.
        float oldHealthPercentage = (float) (health.CurrentHealth - delta) / health.MaxHealth;
        float newHealthPercentage = health.Percentage;

        // Check if we crossed over to Low HP
        if (oldHealthPercentage > LowHPPercentage && newHealthPercentage <= LowHPPercentage)
        {
            // Play the cracked mesh
            CityAnimator.SetTrigger("TriggerLowHP01");
            if (this.JumbotronAnimator != null)
            {
                this.JumbotronAnimator.SetBool("lowHPIdle", true);
            }

            // Play the low HP special effect
            DynamicObjects.Instantiate(CityHitLibrary.GetRandomResource("city_lowhp"), (GameObject obj) =>
            {
                // If it's died it might have been too fast, play the outro instantly
                if (newHealthPercentage <= 0.0f)
                {
                    obj.GetComponent<Animator>().Play("low_hp01_outro");
                    LowHPEffect = null;
                }
                // Otherwise, store it for later
                else
                {
                    // Kept so that a later recovery above the threshold, or reaching zero, stops
                    // this effect.
                    LowHPEffect = obj;
                }
            });

            // Play the low HP damage effect
            DynamicObjects.Instantiate(CityHitLibrary.GetRandomResource("city_dmg"), (GameObject obj) =>
            {
                // If it's died it might have been too fast, play the outro instantly
                if (newHealthPercentage <= 0.0f)
                {
                    obj.GetComponent<Animator>().SetTrigger("TriggerDefeat");
                    DamageEffect = null;
                }
                // Otherwise, store it for later
                else
                {
                    DamageEffect = obj;
                }
            });
        }
        // Check if we crossed back over to Normal
        else if (oldHealthPercentage <= LowHPPercentage && newHealthPercentage > LowHPPercentage)
        {
            // Play the healed mesh
            CityAnimator.SetTrigger("TriggerSetup");
            if (this.JumbotronAnimator != null)
            {
                this.JumbotronAnimator.SetBool("lowHPIdle", false);
            }

            // Stop low health effect
            if (LowHPEffect != null)
            {
                LowHPEffect.GetComponent<Animator>().Play("low_hp01_outro");
                LowHPEffect = null;
            }

            // Stop damage effect
            if (DamageEffect != null)
            {
                DamageEffect.GetComponent<Animator>().SetTrigger("TriggerDefeat");
                DamageEffect = null;
            }
        }

        // Play death
        if (newHealthPercentage <= 0.0f)
        {
            // Stop low health effect
            if (LowHPEffect != null)
            {
                // Death is checked apart from the crossing branches. A single change that crosses
                // into low HP and reaches zero runs both: the new low-HP effects end in their own
                // callbacks, and any stored ones end here.
                LowHPEffect.GetComponent<Animator>().Play("low_hp01_outro");
                LowHPEffect = null;
            }

            // Stop damage effect
            if (DamageEffect != null)
            {
                DamageEffect.GetComponent<Animator>().SetTrigger("TriggerDefeat");
                DamageEffect = null;
            }

            // Play city destruction animation
            CityAnimator.SetTrigger("TriggerDefeat01");
            PersistentObjectComponent<AudioManager>.Instance.PlaySFX("BattleAudio:SFX/Battle/City Destruction");

            // Play particle effect
            DynamicObjects.Instantiate(CityHitLibrary.GetRandomResource("city_defeat"));
        }

        // Update health bar
        var anim = health.Animator;
        // The bar is refreshed on every health change, whether or not a threshold was crossed.
        anim.SetHealthBarState(gameObject.GetComponent<TargetableComponent>(), LowHPPercentage);
    }

    private void OnEffectActivationEvent(Buff buff, BuffContext context)
    {
        // Set Poison Bar
        if (buff.Type == Buff.BuffType.Negative && context.Target.gameObject == gameObject)
        {
            // Only negative buffs aimed at this city switch its bar to the poison look.
            var targetable = gameObject.GetComponent<TargetableComponent>();
            var anim = gameObject.GetComponent<HealthAnimationComponent>();
            anim.SetHealthBarState(targetable, LowHPPercentage);
            anim.SetPoisonState(targetable, true);
        }

        // jumbotron idle (poison)
        if (this.JumbotronAnimator != null)
        {
            // Recomputed from the whole buff list on every event, whatever the event's target, so
            // the poison idle follows whether any PoisonBuff remains.
            bool isPoisoned = gameObject.GetComponent<TargetableComponent>().BuffList.Contains<PoisonBuff>();
            this.JumbotronAnimator.SetBool("poisonIdle", isPoisoned);
        }
    }

    private void OnEffectDeactivationEvent(Buff buff, BuffContext context)
    {
        // Set Normal Color
        if (buff.Type == Buff.BuffType.Negative && context.Target.gameObject == gameObject)
        {
            // Ending a negative buff on this city refreshes the bar state from the current health.
            var anim = gameObject.GetComponent<HealthAnimationComponent>();
            anim.SetHealthBarState(gameObject.GetComponent<TargetableComponent>(), LowHPPercentage);
        }

        // jumbotron idle (poison)
        if (this.JumbotronAnimator != null)
        {
            bool isPoisoned = gameObject.GetComponent<TargetableComponent>().BuffList.Contains<PoisonBuff>();
            this.JumbotronAnimator.SetBool("poisonIdle", isPoisoned);
        }
    }

    private void OnCityHitFinished()
    {
        GameContext.Instance.Controller.EventTimelineManager.AdvanceCurrentTimeline();
    }

    public void OnMonsterHit()
    {
        if (this.JumbotronAnimator != null)
        {
            this.JumbotronAnimator.SetTrigger("triggerPostAttack");
        }
    }

    public void PlayDamageAttaboys()
    {
        // Uses the current attack card's play skill when there is one, and otherwise the
        // megazone's damage.
        var context = GameContext.Instance;
        var card = context.AttackDeck.CurrentCard;

        if (card != null)
        {
            var effectContainer = card.GetComponent<EffectContainer>();
            var effect = effectContainer.PlaySkill;

            var damageAttaboys = context.HUD.AttaboyManager.CityDamageAttaboys;

            // The damage number always plays. At most one extra feedback follows, in priority
            // order: saviour, drain thief, critical with positive damage, then blocked poison.
            damageAttaboys.PlayNormal(effect.CalculatedDamage);

            if (effect.Saviour)
            {
                damageAttaboys.PlayBlocked();
            }
            else if (effect.DrainThief)
            {
                damageAttaboys.PlayDrainStolen();
            }
            else if (effect.CriticalHit && effect.CalculatedDamage > 0)
            {
                damageAttaboys.PlayFeedback(HUDDamageAttaboys.Feedback.Critical);
            }
            else if (effect.Context.Target.BuffList.Contains<PoisonBlockerBuff>() && effect.Effect.EffectDefinition.Type.IsPoison())
            {
                damageAttaboys.PlayPoisonBlocked();
            }
        }
        else
        {
            var megazone = context.InteractionsManager.Megazone;
            var damageAttaboys = context.HUD.AttaboyManager.CityDamageAttaboys;
            damageAttaboys.PlayNormal(megazone.Damage);

            if(megazone.Saviour)
            {
                damageAttaboys.PlayBlocked();
            }
        }        
    }

    public void EndTurn()
    {
        // Each buff type is deactivated only if present, and then expired buffs are removed in one
        // pass.
        var buffList = GetComponent<BuffList>();

        // Expire defense buffs that are usually removed when hit, but are kept for the entire round (since the city doesn't get hit)
        var provokeBuff = buffList.Get<ProvokeBuff>();
        if (provokeBuff != null)
        {
            provokeBuff.Deactivate();
        }
        var saviourBuff = buffList.Get<SaviourBuff>();
        if (saviourBuff != null)
        {
            saviourBuff.Deactivate();
        }
        var drainThief = buffList.Get<DrainThiefBuff>();
        if (drainThief != null)
        {
            drainThief.Deactivate();
        }
        var poisonBlocker = buffList.Get<PoisonBlockerBuff>();
        if (poisonBlocker != null)
        {
            poisonBlocker.Deactivate();
        }

        buffList.RemoveExpiredBuffs();
    }
}
