using UnityEngine;

using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DebugBattleBuffList : DebugTriggerListener
{
  public string        Title;
  public BuffList      BuffList;

  /// <summary>
  /// Left empty, so this list never shows any buffs.
  /// </summary>
  protected override void Refresh()
  {
  }
}
