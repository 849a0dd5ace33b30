/*
 * Per-button delay in seconds that NUFButtonTrigger waits before advancing the controllers.
 */
using UnityEngine;

public class NUFButtonTriggerDelay : MonoBehaviour
{
  public float Delay;
}
