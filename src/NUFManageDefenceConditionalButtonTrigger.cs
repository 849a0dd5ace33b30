/*
 * The condition holds when the card management container's ExitScreen call, given
 * TriggerOnSuccess, returns true.
 */
using UnityEngine;

public class NUFManageDefenceConditionalButtonTrigger : NUFConditionalButtonTrigger
{
  public CardManagementContainer CardManagementContainer;
  public string TriggerOnSuccess;

  protected override bool Predicate()
  {
    return CardManagementContainer.ExitScreen(TriggerOnSuccess);
  }
}
