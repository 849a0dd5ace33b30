/*
 * Binds the jumbotron's Animator to the city and picks random variants inside its state machine.
 * The binding happens only while the city has no jumbotron animator. The transition behaviours set
 * an integer to a random variant when their sub-state machine is entered. The sporadic trigger
 * fires repeatedly at a random interval while its state runs.
 */
using System;
using UnityEngine;

/// <summary>
/// Animator that operates the Jumbotron in the city scene.
/// </summary>
[RequireComponent(typeof(Animator))]
public class JumbotronAnimator : MonoBehaviour
{
    /// <summary>
    /// Called from both OnEnable and Start, so the binding is tried again if the city had not
    /// registered at the first attempt.
    /// </summary>
    private void OnEnable()
    {
        Initialise();
    }

    private void Start()
    {
        Initialise();
    }

    /// <summary>
    /// Technically this can be called multiple times, but
    /// will only bind itself to the City.
    /// </summary>
    private void Initialise()
    {
        var context = GameContext.Instance;

        if (context != null)
        {
            var city = context.City;

            if (city != null && city.JumbotronAnimator == null)
            {
                city.JumbotronAnimator = GetComponent<Animator>();
            }
        }
    }
}

public class JumbotronHitsTransition : StateMachineBehaviour
{
    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        // Integer Range excludes its upper bound, so this picks 0 to 3; the next two behaviours
        // pick 0 to 4 and 0 to 2.
        animator.SetInteger("hit", UnityEngine.Random.Range(0, 4));
    }
}

public class JumbotronPostAttacksTransition : StateMachineBehaviour
{
    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        animator.SetInteger("postAttack", UnityEngine.Random.Range(0, 5));
    }
}

public class JumbotronIdlesSporadicTransition : StateMachineBehaviour
{
    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        animator.SetInteger("idleSporadic", UnityEngine.Random.Range(0, 3));
    }
}

public class JumbotronIdlesSporadicTrigger : StateMachineBehaviour
{
    private float ElapsedTime { get; set; }
    private float MaxTime { get; set; }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ElapsedTime = 0.0f;
        // A new interval of 2 to 3 seconds is drawn each time the state is entered.
        MaxTime = UnityEngine.Random.Range(2.0f, 3.0f);
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ElapsedTime += Time.deltaTime;

        if (ElapsedTime >= MaxTime)
        {
            animator.SetTrigger("triggerIdleSporadic");
            // Reset to zero with the same interval, so the trigger repeats every MaxTime seconds
            // until the state is left.
            ElapsedTime = 0;
        }
    }
}
