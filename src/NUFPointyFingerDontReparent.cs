/*
 * Names the transform that NUFPointyFinger.Setup reparents a finger to instead of the container.
 */
using UnityEngine;

public class NUFPointyFingerDontReparent : MonoBehaviour {
   public Transform Parent;
}
