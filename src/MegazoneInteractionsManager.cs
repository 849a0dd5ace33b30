/*
 * Tracks one megazone attack's interactions and the damage multiplier they build up. Reset must
 * run first, because it sets Multiplier to 1 and clears the counters. Activate stores the
 * interaction count and starts the attack animations. Each started interaction moves the monster's
 * "megazone" animator integer through up to three stages. Each completed interaction multiplies
 * Multiplier by a factor from remote config. StartAttack may zero Multiplier through a saviour
 * buff, and Damage is MegazoneAtkDmg times Multiplier, rounded to an int.
 */
using Data;
using UnityEngine;

public class MegazoneInteractionsManager : MonoBehaviour
{
    /// <summary>
    /// None is 0 and Min is 1 implicitly, Max (3) is the number of staged animations, and Final (4)
    /// is the closing stage.
    /// </summary>
    private enum MonsterMegazoneAnimation
    {
        None,
        Min, Max = 3,
        Final = 4
    }

    [Header("Interaction Positioning")]
    public float RandomMinX;
    public float RandomMinY;
    public float RandomMaxX;
    public float RandomMaxY;

    [Header("Animations")]
    public MonsterAnimation MonsterAnimation;
    public MegazoneEffects MegazoneEffects;
    public Animator CameraAnimation;

    public int NumInteractions { get; private set; }
    public int NumInteractionsStarted { get; private set; }
    public int NumInteractionsCompleted { get; private set; }

    /// <summary>
    /// True only after Activate is called with a positive count, and Reset makes it false again.
    /// </summary>
    public bool IsActive { get { return NumInteractions > 0; } }

    public int Damage
    {
        get
        {
            // For example, MegazoneAtkDmg 100 with Multiplier 1.25 gives 125, and a saviour-zeroed
            // Multiplier gives 0.
            float damage = GameContext.Instance.Monster.Monster.MegazoneAtkDmg * Multiplier;
            return Mathf.RoundToInt(damage);
        }
    }

    private float Multiplier { get; set; }
    public bool Saviour { get; private set; }

    public void Reset()
    {
        Multiplier = 1.0f;
        NumInteractions = 0;
        NumInteractionsStarted = 0;
        NumInteractionsCompleted = 0;
    }

    public void Activate(int numInteractions)
    {
        NumInteractions = numInteractions;

        if (numInteractions > 0)
        {
            MonsterAnimation.Animator.SetTrigger("megazone_execute");
            MonsterAnimation.GetComponent<MegazoneEffects>().PlayAura();
            CameraAnimation.Play("gameCam_camera_rumble01");
        }
    }

    public void OnInteractionStarted()
    {
        Animator anim = MonsterAnimation.Animator;

        int numMegazoneAnims = (int)MonsterMegazoneAnimation.Max;
        // The interactions are split evenly across the stages, and the last stage whose threshold
        // is met wins. With 6 interactions each stage is 2 long: started counts 0 and 1 give stage
        // 1, 2 and 3 give stage 2, and 4 or more give stage 3.
        float barLengthPerAnimation = (float)NumInteractions / (float)numMegazoneAnims;

        for (int i = 0; i < numMegazoneAnims; ++i)
        {
            if(NumInteractionsStarted >= barLengthPerAnimation * i)
            {
                anim.SetInteger("megazone", i + 1);
            }
        }

        ++NumInteractionsStarted;
    }

    public void OnInteractionCompleted(float percentage)
    {
        InteractionsManager interactionsManager = GameContext.Instance.InteractionsManager;
        // An override result, when present, replaces the measured percentage for both branches.
        if (interactionsManager.InteractionResultOverride != null)
            percentage = interactionsManager.InteractionResultOverride.Percentage;

        RemoteConfigGame config = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame;

        if (percentage >= 1)
        {
            Multiplier *= (float)config.MegazoneBoostPerfect;
        }
        else
        {
            // Mathf.Lerp clamps percentage to 0..1; for example, min 1.0, max 1.5 and 0.5 give a
            // factor of 1.25.
            float multiplier = Mathf.Lerp((float)config.MegazoneBoostMin, (float)config.MegazoneBoostMax, percentage);
            Multiplier *= multiplier;
        }

        ++NumInteractionsCompleted;
    }

    public void StartAttack()
    {
        GameContext gameContext = GameContext.Instance;

        TargetableComponent target = gameContext.City.GetComponent<TargetableComponent>();
        SaviourBuff saviourBuff = target.BuffList.Get<SaviourBuff>();
        // When the buff applies, Multiplier becomes 0, so Damage becomes 0 however well the
        // interactions went.
        if (saviourBuff != null && saviourBuff.ApplySaviour(target, 1.0f))
        {
            Saviour = true;
            Multiplier = 0.0f;
        }
        else
        {
            Saviour = false;
        }
    }

    public void PlayMegazoneExecuteAnimation()
    {
        // In test mode the final stage is not set and the animator stays on its last stage.
        if (!GameContext.Instance.InteractionsManager.TestMode)
        {
            Animator anim = MonsterAnimation.Animator;
            anim.SetInteger("megazone", (int)MonsterMegazoneAnimation.Final);
        }
    }
}
