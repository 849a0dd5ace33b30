/*
 * Calls CheckCondition to evaluate a subclass's Predicate and invoke either the TriggerOnTrue or
 * the TriggerOnFalse event.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class NUFConditionalButtonTrigger : MonoBehaviour
{
  public UnityEvent TriggerOnTrue;
  public UnityEvent TriggerOnFalse;

  public void CheckCondition()
  {
    if (Predicate())
    {
      TriggerOnTrue.Invoke();
    }
    else
    {
      TriggerOnFalse.Invoke();
    }
  }

  protected abstract bool Predicate();
}
