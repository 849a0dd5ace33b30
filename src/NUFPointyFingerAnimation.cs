/*
 * Moves a finger in a repeating loop from its pose under a source RectTransform to the origin of
 * the destination named by that source's NUFPointyFingerAnimationSource. StartAnimation fixes the
 * endpoints and resets the clock. Update advances the clock and calls Animate, and each finished
 * cycle calls StartAnimation again with the same source.
 */
using UnityEngine;

public class NUFPointyFingerAnimation : MonoBehaviour {
   #region Public Properties

   #endregion

   #region Public Properties

   public RectTransform Source { get; set; }
   public RectTransform Destination { get; set; }
   public Vector2 SourcePosition { get; set; }
   public float Duration;

   #endregion

   #region Private Properties

   private float ElapsedTime { get; set; }

   #endregion

   #region Public Methods

   #endregion

   #region Private Methods

   private void Awake() {
      // A negative time marks the animation as idle, so Update does nothing until StartAnimation
      // runs.
      this.ElapsedTime = -1f;
   }

   private void Update() {
      if(this.ElapsedTime >= 0f) {
         this.ElapsedTime += Time.deltaTime;

         // With a Duration of 1 and frames of 0.25 seconds, the percentages are 0.25, 0.5, 0.75
         // and 1, after which the cycle restarts from 0.
         float percentage = Mathf.Clamp(this.ElapsedTime / this.Duration, 0f, 1f);
         this.Animate(percentage);

         if(this.ElapsedTime >= this.Duration) {
            this.StartAnimation(this.Source);
         }
      }
   }

   public virtual void StartAnimation(RectTransform source) {
      bool sourceSet = false;
      if(this.Source != source) {
         sourceSet = true;
         this.Source = source;
      }

      RectTransform rectTransform = this.transform as RectTransform;
      rectTransform.SetParent(this.Source, false);

      NUFPointyFingerAnimationSource destinationContainer = source.GetComponent<NUFPointyFingerAnimationSource>();
      if(destinationContainer != null) {
         this.Destination = destinationContainer.Destination;
         rectTransform.SetParent(this.Destination, true);
      }

      // The start point is recorded only when the source changes, so each restart reuses the first
      // one.
      if(sourceSet) {
         this.SourcePosition = rectTransform.anchoredPosition;
      }
      this.ElapsedTime = 0f;
   }

   protected virtual void Animate(float percentage) {
      RectTransform rectTransform = this.transform as RectTransform;
      rectTransform.anchoredPosition = Vector2.Lerp(this.SourcePosition, Vector2.zero, percentage);
   }

   public virtual void EndAnimation() {
      GameObject.Destroy(this.gameObject);
   }

   #endregion
}
