/*
 * A hand skill that counts down a random number of turns, growing a damage multiplier on each tick
 * and exploding when the count reaches zero. Activation resets the multiplier and countdown and
 * plays the setup animation. Each turn the deck calls DecrementAbilityCharge, which runs Tick.
 * While counting, Tick multiplies the value by the next configured step and writes it into
 * CardMultiplierData and the card's received multipliers. It then either shows the damage gain or
 * signals OnCombustTicked. At zero it spawns the explode and dead resources and keeps the dead one
 * in CombustedCard.
 */
using Data;
using System.Globalization;
using UnityEngine;

public class CombustEffect : HandSkillEffect
{
    /// <summary>
    /// These are indices into the resource array for the hand skill's resource key, in the order
    /// ticked, explode, dead.
    /// </summary>
    private const int ResourceIndexTicked = 0;
    private const int ResourceIndexExplode = 1;
    private const int ResourceIndexDead = 2;


    public CombustEffect(EffectContext context, Data.HandSkillDefinition definition) : base(context, definition)
    {
        // Each comma-separated entry becomes one per-tick step. An entry that fails
        // invariant-culture parsing stays 1, so "1.5,x,2" gives [1.5, 1, 2].
        string[] split = EffectDefinition.Data.Split(',');
        if(split.Length > 0)
        {
            Multipliers = new float[split.Length];
            for(int index = 0; index < split.Length; ++index)
            {
                Multipliers[index] = 1f;
                float parsed;
                if(float.TryParse(split[index], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parsed))
                {
                    Multipliers[index] = parsed;
                }
            }
        }
        else
        {
            Debug.LogError("Please specify additional data for the Combust effect");
            Multipliers = new float[] { definition.Parameter };
        }
        // This is the index of the step applied on the next tick.
        CurrentMultiplier = 0;
    }

    public float Multiplier { get; private set; }
    public bool Combusted
    {
        get
        {
            // The card counts as combusted once Countdown reaches zero or goes below it.
            return Countdown <= 0;
        }
    }

    private float[] Multipliers { get; set; }
    private int CurrentMultiplier { get; set; }
    public int InitialNumTurns { get; private set; }
    public int Countdown { get; private set; }
    public GameObject CombustedCard { get; private set; }

    /// <summary>
    /// The turn's tick, run by the deck the card is in.
    /// </summary>
    public void DecrementAbilityCharge()
    {
        Tick(Context.CardObject.GetComponent<CardAnimEvents>().Deck);
    }

    /// <summary>
    /// Records the card that combusted, whose outro plays before it is removed.
    /// </summary>
    public void SetCombustedCard(GameObject card)
    {
        CombustedCard = card;
    }



    protected override void OnActivated()
    {
        ResetMultiplier();
        ResetCountdown();
        ResetAnimation();

        Context.CardObject.SetVisible(true);
        CombustedCard = null;
    }


    public override void ActivateAnimation(GameDeck deck)
    {
        deck.OnHandSkillActivated();
    }


    protected override void OnDeactivated()
    {
        ResetAnimation();
        Utilities.InvokeEndOfFrame(Context.CardObject.GetComponent<CardAnimEvents>().Deck, "OnHandSkillDeactivated");
    }


    public void Tick(GameDeck deck)
    {
        // Ticks are ignored while the effect is inactive, so the countdown and multiplier only
        // move during activation.
        if(IsActive == false)
        {
            return;
        }

        HandSkillData data = Database.Instance.GetData<HandSkillData>();
        HandSkill skill = data[Context.CardData.Card.HandSkill.Type];

        ResourcesObject[] resources = deck.HandSkillLibrary.GetResources(skill.Resource);

        Countdown -= 1;
        if (Countdown <= 0)
        {
            // Combusted!
            PersistentObjectComponent<AudioManager>.Instance.PlaySFX("BattleAudio:SFX/UI/Cards/Combust Explode");

            Context.CardObject.GetComponent<Animator>().Play("gamecard_combust_explode");
            CardEffectAnimations effectAnims = Context.CardObject.GetComponent<CardEffectAnimations>();
            effectAnims.CreateAtPrimary(resources[ResourceIndexExplode]);
            CombustedCard = effectAnims.CreateAtPrimary(resources[ResourceIndexDead]);

            // After exploding, the multiplier returns to its starting reciprocal, ready for a
            // later activation.
            ResetMultiplier();
        }
        else
        {
            // The value starts at 1 / steps[0], so the first tick lands on exactly 1. With steps
            // [1.5, 2]: start 0.667, tick 1 gives 1, tick 2 gives 2, tick 3 gives 4, because the
            // index stays on the last step.
            Multiplier *= Multipliers[CurrentMultiplier];
            if (CurrentMultiplier < Multipliers.Length - 1)
            {
                CurrentMultiplier += 1;
            }

            CardMultiplierData multiplierData = Context.CardObject.GetComponent<CardMultiplierData>();
            multiplierData.SetMultiplier(EffectData.Target, Multiplier, null);

            CardMultiplierCollection multiplierCollection = Context.CardObject.GetComponent<CardMultiplierCollection>();
            // This copies the value just given at this card's index into the received multipliers,
            // so the play skill below sees it.
            multiplierCollection.ReceivedMultipliers[multiplierData.Index] = multiplierData.GivenMultipliers[multiplierData.Index];

            // The first tick yields exactly 1 and takes the else branch. The charge sound,
            // animation and damage popup start from the second tick.
            if(Multiplier > 1f)
            {
                // The effect should play if Multiplier is greater than 1
                PersistentObjectComponent<AudioManager>.Instance.PlaySFX("BattleAudio:SFX/UI/Cards/Combust Charge");

                Context.CardObject.GetComponent<Animator>().Play("gamecard_combust_ticked");
                CardEffectAnimations effectAnims = Context.CardObject.GetComponent<CardEffectAnimations>();
                effectAnims.CreateAtPrimary(resources[ResourceIndexTicked]);
                var playSkill = Context.CardObject.GetComponent<EffectContainer>().PlaySkill;
                // The popup shows only the damage gained by this tick, for example 12 before and
                // 18 after shows 6.
                var oldDamage = playSkill.CalculatedDamage;
                playSkill.AddBaseMultipliers(multiplierCollection.ReceivedMultipliers);
                var newDamage = playSkill.CalculatedDamage;
                var damageIncreased = newDamage - oldDamage;
                effectAnims.Attaboys.SetDamage(damageIncreased);
            }
            else
            {
                Utilities.InvokeEndOfFrame(Context.CardObject.GetComponent<CardAnimEvents>().Deck, "OnCombustTicked");
            }
        }
    }


    private void ResetMultiplier()
    {
        CurrentMultiplier = 0;
        // Storing the reciprocal of the first step cancels that step on the next tick.
        Multiplier = 1f / Multipliers[CurrentMultiplier];
    }


    private void ResetCountdown()
    {
        int minTurns = 2; // minimum range for Random
        // The countdown is at least 2 turns. A SkillParameter of 5 picks 2 to 5 turns, and a
        // parameter of 1 or 0 always picks 2.
        InitialNumTurns = Mathf.Max(minTurns, Mathf.RoundToInt(EffectData.SkillParameter));
        Countdown = UnityEngine.Random.Range(minTurns, InitialNumTurns + 1); // Add + 1 as the range is exclusive
    }


    private void ResetAnimation()
    {
        Context.CardObject.GetComponent<Animator>().Play("gamecard_combust_setup");
    }
}
