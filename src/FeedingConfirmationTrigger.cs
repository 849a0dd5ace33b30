/*
 * Forwards confirm and cancel of a feed to the FeedingCardContainer of the "Feeding" child under
 * UIRoot.Scenes. UIRoot is found by tag, and the lookup is retried on each call while it is still
 * null. Either call does nothing if UIRoot or the "Feeding" child cannot be found.
 */
using UnityEngine;

public class FeedingConfirmationTrigger : MonoBehaviour
{
    public UIRoot UIRoot { get; set; }
    
    void Awake()
    {
        UpdateUIRoot();
    }

    void UpdateUIRoot()
    {
        if (UIRoot == null)
        {
            GameObject uiRootObject = GameObject.FindGameObjectWithTag("UIRoot");
            if (uiRootObject != null)
            {
                UIRoot = uiRootObject.GetComponent<UIRoot>();
            }
        }
    }

    public void ConfirmFeedCard()
    {
        UpdateUIRoot();

        if (UIRoot != null)
        {
            GameObject feedingState = UIRoot.Scenes.GetChildByName("Feeding");
            if (feedingState != null)
            {
                var feedingContainer = feedingState.GetComponent<FeedingLevelupController>().FeedingCardContainer;
                feedingContainer.ConfirmFeedCard();
            }
        }
    }

    public void CancelFeedCard()
    {
        UpdateUIRoot();

        if (UIRoot != null)
        {
            GameObject feedingState = UIRoot.Scenes.GetChildByName("Feeding");
            if (feedingState != null)
            {
                var feedingContainer = feedingState.GetComponent<FeedingLevelupController>().FeedingCardContainer;
                feedingContainer.CancelFeedCard();
            }
        }
    }
}
