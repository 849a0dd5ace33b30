using Profile;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The first state the hub goes through on load,
/// this checks a true/false flag locally,
/// does a yes or no decide off that, and proceeds
/// based upon that.
/// 
/// It also handles inbox transitions.
/// </summary>
public class ProcessShouldOpenInbox : StateMachineBehaviour
{
    //the destination state
    public const string Destination = "cityhub_in";

    /// <summary>
    /// Seconds to wait in this state before jumping to Destination when the state doesn't jump
    /// there straight away.
    /// </summary>
    public float MaxTime = 0.3f;

    /// <summary>
    /// A negative value means the timer is idle; zero or more means it is counting toward MaxTime.
    /// </summary>
    public float ElapsedTime { get; private set; }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var uiroot = animator.GetComponent<UIRoot>();
        var cardStore = uiroot.Popups.GetChildByName("CardStore");
        var nufEventController = animator.GetComponent<NUFEventController>();

        // Auto-opening the inbox needs both a pending message and a finished NUF, and is skipped
        // while the card store is open.
        if (PersistentObjectComponent<InboxManager>.Instance.ShouldOpenInboxOnBoot() && PlayerProfile.NUF.NUFCompleted)
        {
            //don't change this unless we're not in the card store.
            if (cardStore == null || !cardStore.activeInHierarchy)
            {
                AnalyticsManager.OnInboxEnter("AutoEnterNewMessage");
                animator.SetTrigger("inbox.enter");
                ElapsedTime = 0.0f;
                // The timer is restarted here too, so Destination is still played after MaxTime
                // unless the inbox trigger leaves this state first.
                return;
            }
        }

        if (nufEventController.ShowFacebookUpsell)
        {
            nufEventController.Activate(ProfileNUF.NUFEvent.UpsellFacebook);
            ElapsedTime = 0.0f;
        }
        else if (cardStore != null && cardStore.activeInHierarchy)
        {
            ElapsedTime = 0.0f;
        }
        else
        {
            // go to destination
            animator.Play(Destination);
            // Set to -1 so OnStateUpdate doesn't play Destination a second time.
            ElapsedTime = -1.0f;
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if	(ElapsedTime >= 0.0f)
        {
            ElapsedTime += Time.deltaTime;

            // When time elapsed go to the destination
            if (ElapsedTime >= MaxTime)
            {
                animator.Play(Destination);
                ElapsedTime = -1.0f;
            }
        }
    }
}
