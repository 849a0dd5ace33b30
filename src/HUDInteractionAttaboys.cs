using UnityEngine;

/// <summary>
/// The rating of an interaction ("Best" ... "Bad", or "Provoked"), shown where the interaction
/// was.
/// </summary>
public class HUDInteractionAttaboys : MonoBehaviour
{
    /// <summary>Animator playing the attaboys.</summary>
    public Animator Animator;

    private const string ProvokeState = "attaboy_provoke";
    private const string BestState = "attaboy_best";
    private const string MoreGoodState = "attaboy_more_good";
    private const string GoodState = "attaboy_good";
    private const string LessGoodState = "attaboy_less_good";
    private const string BadState = "attaboy_bad";

    /// <summary>Shows that the interaction is provoked.</summary>
    public void PlayProvoke(Transform feedbackLocator)
    {
        Play(ProvokeState, feedbackLocator);
    }

    /// <summary>Shows the best rating.</summary>
    public void PlayBest(Transform feedbackLocator)
    {
        Play(BestState, feedbackLocator);
    }

    /// <summary>Shows the second rating.</summary>
    public void PlayMoreGood(Transform feedbackLocator)
    {
        Play(MoreGoodState, feedbackLocator);
    }

    /// <summary>Shows the middle rating.</summary>
    public void PlayGood(Transform feedbackLocator)
    {
        Play(GoodState, feedbackLocator);
    }

    /// <summary>Shows the fourth rating.</summary>
    public void PlayLessGood(Transform feedbackLocator)
    {
        Play(LessGoodState, feedbackLocator);
    }

    /// <summary>Shows the worst rating.</summary>
    public void PlayBad(Transform feedbackLocator)
    {
        Play(BadState, feedbackLocator);
    }

    private void Play(string state, Transform feedbackLocator)
    {
        if (feedbackLocator != null)
        {
            transform.position = feedbackLocator.position;
        }
        if (Animator != null)
        {
            Animator.Play(state);
        }
    }
}
