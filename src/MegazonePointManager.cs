/*
 * Fills the megazone point bar from interaction results and lets the megazone button be tapped
 * once the bar is full. Awake registers this manager on GameContext and sizes the bar from remote
 * config, and OnDestroy removes the registration. Each completed interaction turns its percentage
 * into points, scaled by the monster's buffs and PointsMultiplier, and IncreaseMegazonePoints
 * animates the bar toward the new value. When nothing is added, when the manager is disabled or
 * when the bar is already full, it goes straight to OnMegazonePointsBarFinished. That method
 * refreshes the button and queues OnMegazonePointsFilled on the controller for the end of the
 * frame. The tap animation empties the bar.
 */
using UnityEngine;
using UnityEngine.Events;

public class MegazonePointManager : MonoBehaviour
{
    public AnimatedValue MegazonePointsBar;
    public Holdable MegazoneButton;
    public Animator Animator;

    public UnityEvent OnInteractionPointsFinished;
    public UnityEvent OnNonInteractionPointsFinished;

    public int MaxMegazonePoints { get; private set; }
    public int CurrentMegazonePoints { get; private set; }

    public bool Enabled { get; set; }

    /// <summary>
    /// Applied after all buff multipliers, to the unrounded point value.
    /// </summary>
    public float PointsMultiplier = 1.0f;

    private void Awake()
    {
        // Other battle code reaches this manager through GameContext, so this must run before they
        // look it up.
        GameContext.Instance.MegazonePointManager = this;

        RemoteConfigGame config = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame;

        MaxMegazonePoints = (int)config.MaxMegazonePoints;
        CurrentMegazonePoints = 0;

        // Current and target values are set to the same numbers, so the bar starts empty without a
        // fill animation.
        MegazonePointsBar.CurrentMin = 0;
        MegazonePointsBar.CurrentMax = MaxMegazonePoints;
        MegazonePointsBar.CurrentValue = CurrentMegazonePoints;
        MegazonePointsBar.TargetMin = 0;
        MegazonePointsBar.TargetMax = MaxMegazonePoints;
        MegazonePointsBar.TargetValue = CurrentMegazonePoints;
        MegazonePointsBar.UpdateDisplay();

        MegazoneButton.AllowTap = false;

        Enabled = true;
    }

    private void OnDestroy()
    {
        GameContext gameContext = GameContext.Instance;
        if (gameContext != null)
        {
            gameContext.MegazonePointManager = null;
        }
    }

    public void OnInteractionComplete(InteractionResult result)
    {
        if(!Enabled)
        {
            OnMegazonePointsBarFinished();
            return;
        }

        // A full bar gains nothing, but the finish path still runs so the controller still gets
        // OnMegazonePointsFilled.
        if (CurrentMegazonePoints >= MaxMegazonePoints)
        {
            OnMegazonePointsBarFinished();
            return;
        }

        GameContext gameContext = GameContext.Instance;

        // For example, a 0.8 result gives 80 points, a buff multiplier of 1.5 makes it 120, and
        // PointsMultiplier 1.0 keeps it at 120 before rounding.
        float points = result.Percentage * 100;

        MegazonePointBuff[] buffs = gameContext.Monster.GetComponent<BuffList>().GetAll<MegazonePointBuff>();
        if(buffs != null)
        {
            foreach (MegazonePointBuff buff in buffs)
            {
                points *= buff.Multiplier;
            }
        }

        points *= PointsMultiplier;

        int deltaPoints = Mathf.RoundToInt(points);

        IncreaseMegazonePoints(deltaPoints, OnInteractionPointsFinished);
    }

    public void IncreaseMegazonePoints(int deltaPoints, UnityEvent onFinishedCallback)
    {
        if (!Enabled)
        {
            OnMegazonePointsBarFinished();
            return;
        }

        // Zero or negative deltas leave the points unchanged and go straight to the finish path.
        if (deltaPoints > 0 &&
            CurrentMegazonePoints < MaxMegazonePoints)
        {
            CurrentMegazonePoints += deltaPoints;
            // For example, with a maximum of 300, current 250 plus delta 120 gives 370, which is
            // clamped to 300.
            CurrentMegazonePoints = Mathf.Clamp(CurrentMegazonePoints, 0, MaxMegazonePoints);
            MegazonePointsBar.TargetValue = CurrentMegazonePoints;

            // On this path OnMegazonePointsBarFinished is not called here, and the completion is
            // left to the event given to the bar.
            MegazonePointsBar.OnTargetValueReached = onFinishedCallback;

            Animator.SetTrigger("BarFill");
        }
        else
        {
            OnMegazonePointsBarFinished();
        }

        // Checked after both branches, so the full-bar state is set whether or not points were
        // just added.
        if (CurrentMegazonePoints == MaxMegazonePoints)
        {
            Animator.SetBool("BarFull", true);
        }
    }

    public void OnMegazonePointsBarFinished()
    {
        OnMegazonePointsBarFilled();

        GameContext gameContext = GameContext.Instance;
        gameContext.Controller.InvokeEndOfFrame("OnMegazonePointsFilled");
    }

    public void OnMegazonePointsBarFilled()
    {
        CheckButtonState();
    }

    public void OnMegazoneComplete()
    {
    }

    /// <summary>
    /// Tapping is allowed only when the points equal the maximum exactly, and the activation
    /// triggers fire each time this finds the bar full.
    /// </summary>
    private void CheckButtonState()
    {
        if (CurrentMegazonePoints == MaxMegazonePoints)
        {
            MegazoneButton.AllowTap = true;
            Animator.SetTrigger("Activate1");
            Animator.SetTrigger("Activate2");
        }
        else
        {
            MegazoneButton.AllowTap = false;
        }
    }

    public void OnMegazonePointsButtonClicked()
    {
        // Pending activation triggers are reset so they cannot fire after the tap has started.
        Animator.ResetTrigger("Activate1");
        Animator.ResetTrigger("Activate2");
        Animator.SetTrigger("Tap");

        // Records the megazone use in TemporaryRewards.
        PersistentObjectComponent<TemporaryRewards>.Instance.UsedMegazone();
    }

    public void OnMegazoneTapAnimation()
    {
        Animator.SetTrigger("Deactivate");
        Animator.SetBool("BarFull", false);

        GameContext.Instance.HUD.ScreenFlash.Play();

        // The bar is emptied at once without animating, and CheckButtonState then stops the button
        // from being tapped.
        CurrentMegazonePoints = 0;
        MegazonePointsBar.TargetValue = CurrentMegazonePoints;
        MegazonePointsBar.UpdateImmediately(false);
        CheckButtonState();
    }

    public void OnMonsterSelectActionStarted()
    {
        Animator.SetBool("Tappable", true);
    }

    public void OnMonsterSelectActionFinished()
    {
        Animator.SetBool("Tappable", false);
    }
}
