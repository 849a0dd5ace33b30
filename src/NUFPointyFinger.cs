/*
 * Places a tutorial pointer on a target. Setup parents it to the locator and shifts it by the
 * option offsets. It can then hand movement to a NUFPointyFingerAnimation and may lift the finger
 * into a container while keeping its on-screen position. Options must be assigned before Setup is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

public class NUFPointyFinger : MonoBehaviour {
   #region Types

   [System.Serializable]
   public class FingerOptions {
      public float HorizontalOffset;
      public float VerticalOffset;

      public Animations Animation;
      public string CustomAnimation;
   }

   public enum Animations {
      Tap,
      TapHold,
      Point,
      Custom
   }

   #endregion

   #region Public Properties

   public FingerOptions Options { get; set; }

   #endregion

   #region Public Methods

   public void Setup(Transform locator, Transform container) {
      // Parenting without keeping world position puts the finger at the locator's own origin, so
      // the offsets that follow are relative to the locator.
      this.transform.SetParent(locator, false);

      Vector3 localPosition = this.transform.localPosition;
      localPosition.x += this.Options.HorizontalOffset;
      localPosition.y += this.Options.VerticalOffset;
      this.transform.localPosition = localPosition;

      switch(Options.Animation) {
         case Animations.Tap:
         case Animations.TapHold:
         case Animations.Point: {
            break;
         }
         // Custom swaps the Animator for the scripted animation component; Tap, TapHold and Point
         // leave the Animator running.
         case Animations.Custom: {
            // Disable the default animator.
            Animator animator = this.GetComponent<Animator>();
            if(animator != null) {
               animator.enabled = false;
            }

            // Start custom animation.
            NUFPointyFingerAnimation fingerAnimation = this.GetComponent<NUFPointyFingerAnimation>();
            if(fingerAnimation != null) {
               fingerAnimation.StartAnimation(locator as RectTransform);
            }
            break;
         }
      }

      // Reparenting keeps the world position reached under the locator, and the finger is then
      // scaled to 0.8 in x and y. With no container, or under a grid layout, the finger stays a
      // child of the locator.
      if(container != null) {
         // if the locator is inside a grid layout the container and the locator are in totally different worlds, and the pointers get lost
         if(locator.GetComponentInParent<GridLayoutGroup>() == null) {
            // Allow a horizontal layout group to reparent the pointy finger.
            NUFPointyFingerDontReparent reparenter = locator.GetComponent<NUFPointyFingerDontReparent>();
            if(reparenter == null || reparenter.Parent == null) {
               this.transform.SetParent(container, true);
            } else {
               this.transform.SetParent(reparenter.Parent, true);
            }

            this.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
         }
      }
   }

   #endregion
}
