/*
 * Holds the RectTransform that a finger animating from this object moves toward.
 */
using UnityEngine;

public class NUFPointyFingerAnimationSource : MonoBehaviour {
   #region Public Properties

   public RectTransform Destination { get; set; }

   #endregion
}
