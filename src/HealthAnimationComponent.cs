/*
 * Animates a health bar and its label when the sibling HealthComponent is damaged or healed. The
 * start methods change health at once and store the old and new fractions in From and To. Two
 * Animation objects then sweep the health bar and, for damage only, a trailing damage bar along
 * AnimationCurve. Damage sweeps wait for the animator's shake event to reach OnHPShakeAnimation.
 * When done, the component raises OnFinished and disables itself.
 */
using System.Collections;
using Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(HealthComponent))]
public class HealthAnimationComponent : MonoBehaviour
{
    /// <summary>
    /// AnchorMax sets the bar's right edge to the fraction, while AnchorMin sets its left edge to
    /// one minus it. So 0.65 gives anchorMin.x 0.35, and the bar shrinks toward the right.
    /// </summary>
    public enum TransformMode
    {
        AnchorMax,
        AnchorMin,
    }

    /// <summary>
    /// Reads From, To, Duration, AnimationCurve and Mode from the owning component on every step. A
    /// negative ElapsedTime marks it inactive. IsFinished starts true, so the component's Update
    /// does nothing before the first start.
    /// </summary>
    private class Animation
    {
        public Animation(HealthAnimationComponent health, RectTransform bar)
        {
            Bar = bar;
            Parameters = health;
            ElapsedTime = -1.0f;
            IsFinished = true;
        }

        public RectTransform Bar
        {
            get;
            private set;
        }

        public bool IsFinished
        {
            get;
            private set;
        }

        public bool IsActive
        {
            get { return ElapsedTime >= 0.0f; }
        }

        private float ElapsedTime
        {
            get;
            set;
        }

        private HealthAnimationComponent Parameters
        {
            get;
            set;
        }

        public void Start()
        {
            IsFinished = false;
            ElapsedTime = 0.0f;
        }

        /// <summary>
        /// Unlike the constructor, this leaves IsFinished false. The component disables itself
        /// whenever it deactivates both bars, and that is what stops its Update.
        /// </summary>
        public void Deactivate()
        {
            IsFinished = false;
            ElapsedTime = -1.0f;
        }

        /// <summary>
        /// Returns the shown fraction, or -1 if inactive or finished. For example, From 0.8, To
        /// 0.5, Duration 0.5 and 0.25 elapsed on a linear curve give t 0.5 and a fraction of 0.65.
        /// </summary>
        public float Update(float deltaTime)
        {
            if (IsActive && !IsFinished)
            {
                ElapsedTime += deltaTime;

                float time = Mathf.Clamp(ElapsedTime / Parameters.Duration, 0.0f, 1.0f);
                float curveEvaluation = Parameters.AnimationCurve.Evaluate(time);
                float percentage = Mathf.Lerp(Parameters.From, Parameters.To, curveEvaluation);
                SetAnchor(percentage);

                if (ElapsedTime >= Parameters.Duration)
                {
                    IsFinished = true;
                }

                return percentage;
            }
            return -1.0f;
        }

        public void SetAnchor(float value)
        {
            switch (Parameters.Mode)
            {
                case TransformMode.AnchorMax:
                {
                    var anchor = Bar.anchorMax;
                    anchor.x = value;
                    Bar.anchorMax = anchor;
                }
                break;

                case TransformMode.AnchorMin:
                {
                    var anchor = Bar.anchorMin;
                    anchor.x = 1.0f - value;
                    Bar.anchorMin = anchor;
                }
                break;
            }
        }
    }

    [Header("Animation Parameters")]
    public AnimationCurve AnimationCurve;
    public float Duration;
    public Animator Animator;
    public HealthAnimationAnimEvents AnimEvents;
    public UnityEvent OnFinished;

    [Header("UI Connections")]
    public RectTransform HealthBar;
    public RectTransform DamageBar;
    public TransformMode Mode;
    public Text HealthText;
    public Text PoisonText;

    private Animation HealthBarAnimation
    {
        get;
        set;
    }

    private Animation DamageBarAnimation
    {
        get;
        set;
    }

    private float From
    {
        get;
        set;
    }

    private float To
    {
        get;
        set;
    }

    private void Awake()
    {
        HealthBarAnimation = new Animation(this, HealthBar);
        DamageBarAnimation = new Animation(this, DamageBar);
    }

    private void Start()
    {
        Refresh();
    }

    private void Update()
    {
        if (HealthBarAnimation.IsFinished && DamageBarAnimation.IsFinished)
        {
            return;
        }

        if (HealthBarAnimation.IsActive)
        {
            var health = GetComponent<HealthComponent>();
            var percentage = HealthBarAnimation.Update(Time.deltaTime);
            // Text follows this bar only for heals, where the damage bar is inactive. During
            // damage the text waits for the trailing bar, and the range check rejects the -1 of a
            // finished bar.
            if (!DamageBarAnimation.IsActive && (0.0f <= percentage && percentage <= 1.0f))
            {
                var value = Mathf.FloorToInt(health.MaxHealth * percentage);
                HealthText.text = value.ToString("N0");
            }

            // The damage bar advances only after the health bar reaches To, so it replays the same
            // sweep afterwards. MaxHealth 200 at fraction 0.65 shows 130.
            if (HealthBarAnimation.IsFinished)
            {
                if (DamageBarAnimation.IsActive)
                {
                    percentage = DamageBarAnimation.Update(Time.deltaTime);
                    if (percentage >= 0.0f)
                    {
                        var value = Mathf.FloorToInt(health.MaxHealth * percentage);
                        HealthText.text = value.ToString("N0");
                    }

                    // This path raises OnFinished at once, without the end-of-frame wait that
                    // EndAnimations uses.
                    if (DamageBarAnimation.IsFinished)
                    {
                        HealthBarAnimation.Deactivate();
                        DamageBarAnimation.Deactivate();
                        HealthText.text = health.CurrentHealth.ToString("N0");
                        Animator.SetTrigger("StopHPHitFlash");
                        OnFinished.Invoke();
                        this.enabled = false;
                    }
                }
                else
                {
                    EndAnimations();
                }
            }
        }
    }

    private void EndAnimations()
    {
        HealthBarAnimation.Deactivate();
        DamageBarAnimation.Deactivate();

        var health = GetComponent<HealthComponent>();
        HealthText.text = health.CurrentHealth.ToString("N0");

        StartCoroutine(InvokeOnFinished()); // Wait a frame so StartHealAnimation can be called right after
        // Disabling a MonoBehaviour does not stop its coroutines; only deactivating or destroying
        // its GameObject does.
        this.enabled = false;
    }

    private IEnumerator InvokeOnFinished()
    {
        yield return new WaitForEndOfFrame();

        OnFinished.Invoke();
    }

    public void StartDamageAnimation(int damage)
    {
        if (HealthBarAnimation.IsActive)
        {
            Debug.DebugBreak(); // You should never play another animation before the first one ends.
        }

        this.enabled = true;
        // Zero or negative damage ends at once: the text is refreshed and OnFinished fires at end
        // of frame.
        if (damage <= 0)
        {
            EndAnimations();
            return;
        }

        // Health changes now and only the bars lag. For example, 160 of 200 taking 60 gives From
        // 0.8 and To 0.5, and 200 damage clamps To to 0.
        var health = GetComponent<HealthComponent>();
        From = health.Percentage;
        health.Damage(damage);
        To = health.Percentage;

        AnimEvents.HealthAnimationComponent = this;
        Animator.Play("hp_flash");
        Animator.Play("hp_shake");
        Animator.Play("hp_hit_flash");
    }

    public void OnHPShakeAnimation()
    {
        // Ignores a shake event that arrives after the sequence has ended and disabled the
        // component.
        if (this.enabled)
        {
            HealthBarAnimation.Start();
            DamageBarAnimation.Start();
        }
    }

    public void StartHealAnimation(int heal)
    {
        if (HealthBarAnimation.IsActive)
        {
            Debug.DebugBreak(); // You should never play another animation before the first one ends.
        }

        this.enabled = true;
        if (heal <= 0)
        {
            EndAnimations();
            return;
        }

        // Heals need no animator event. Update reads From and To later in the frame, so setting
        // them after Start still applies to the first step.
        HealthBarAnimation.Start();
        DamageBarAnimation.Deactivate();

        var health = GetComponent<HealthComponent>();
        From = health.Percentage;
        health.Heal(heal);
        To = health.Percentage;
    }

    public void Refresh()
    {
        var health = GetComponent<HealthComponent>();

        HealthBarAnimation.SetAnchor(health.Percentage);
        DamageBarAnimation.SetAnchor(health.Percentage);

        HealthText.text = health.CurrentHealth.ToString("N0");
    }

    public void SetHealthBarState(TargetableComponent target, float lowHealthPercentage)
    {
        // Poison wins while the target is alive. The low-health test is inclusive, so 50 of 200
        // with a 0.25 threshold plays hp_status_low_hp.
        if (target.BuffList.Contains<PoisonBuff>() && target.Health.CurrentHealth > 0)
        {
            Animator.Play("hp_status_poison");
        }
        else if (target.Health.Percentage <= lowHealthPercentage)
        {
            Animator.Play("hp_status_low_hp");
        }
        else
        {
            Animator.Play("hp_status_setup");
        }
    }

     public void SetPoisonState(TargetableComponent target, bool fromActivation)
    {
        // Only the first unexpired poison buff sets the text, and with none PoisonText keeps its
        // old value. TurnExpiry 1 picks the singular string; any other count fills the plural one.
        foreach (var buff in target.BuffList.GetAll<PoisonBuff>())
        {
            if (!buff.Expired)
            {
                int buffDmgPerTurn = buff.TurnExpiry;
                if (1 == buffDmgPerTurn)
                {
                    PoisonText.SetText("ID_HEALTHBAR_POISON_SINGULAR");
                }
                else
                {
                    var stringTable = Database.Instance.GetData<StringTableData>();
                    string translatedPoisonDisplayFormat = stringTable.TranslateWithParameter("ID_HEALTHBAR_POISON_PLURAL", buffDmgPerTurn);
                    PoisonText.SetText(translatedPoisonDisplayFormat);
                }

                break;
            }
        }
    }
}
