/*
 * A serializable action that also records the battle controller state it belongs to, which
 * NUFBattleStepDefinition.Advance compares before starting it.
 */
using UnityEngine;
using System;

[Serializable]
public class NUFBattleAction : NUFAction
{
  //-----------------------------------------------
  // Fields
  //-----------------------------------------------
  public BattleController.State BattleState;
}
