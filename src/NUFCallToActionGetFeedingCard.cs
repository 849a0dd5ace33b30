/*
 * Points at the first child of CardContainer that holds an AttackCardPopulator. It attaches a
 * NUFPointyFingerAnimationSource to that child with FeedingDropZone as its Destination.
 */
using UnityEngine;


public class NUFCallToActionGetFeedingCard : NUFCallToAction
{
  //-----------------------------------------------
  // Fields
  //-----------------------------------------------
  public RectTransform FeedingDropZone;
  public Transform CardContainer;

  //-----------------------------------------------
  // Properties
  //-----------------------------------------------
  private GameObject CallToAction { get; set; }

  //-----------------------------------------------
  // Public Methods
  //-----------------------------------------------
  public override GameObject FindCallToAction(NUFBaseStepDefinition definition, NUFAction action)
  {
    // Cleared first so that a search with no match leaves no stale card from an earlier call.
    CallToAction = null;

    foreach (Transform transform in CardContainer)
    {
      AttackCardPopulator populator = transform.GetComponentInChildren<AttackCardPopulator>();
      if (populator != null)
      {
        // AddComponent runs on every call, so each call adds another animation source to the
        // chosen card.
        NUFPointyFingerAnimationSource animSource = transform.gameObject.AddComponent<NUFPointyFingerAnimationSource>();
        animSource.Destination = FeedingDropZone;
        CallToAction = transform.gameObject;
        return CallToAction;
      }
    }

    // Reached only when no child has a populator, so this returns null.
    return CallToAction;
  }
}
