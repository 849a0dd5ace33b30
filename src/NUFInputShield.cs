/*
 * Enables the global input shield and, for a positive duration, schedules DisableInputShield that
 * many seconds later.
 */
using UnityEngine;

public class NUFInputShield : MonoBehaviour
{
  public void EnableInputShield(float duration)
  {
    InputShield.EnableInputShield();

    if (duration > 0f)
    {
      // Invoke schedules the call by method name, so renaming DisableInputShield breaks the timer.
      Invoke("DisableInputShield", duration);
    }
  }

  public void DisableInputShield()
  {
    InputShield.DisableInputShield();
  }
}
