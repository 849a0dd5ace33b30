using UnityEngine;

using UnityEngine.UI;
using System.Text;

[RequireComponent(typeof(Text))]
public class DebugBattleBuffList : DebugTriggerListener
{
  public string        Title;
  public BuffList      BuffList;

  /// <summary>
  /// Lists each buff's kind and whether it helps or harms.
  /// </summary>
  protected override void Refresh()
  {
    var str = new StringBuilder();
    str.AppendLine(Title);
    foreach (Buff buff in BuffList)
    {
      str.AppendFormat("{0} ({1})\n", buff.GetType().Name, buff.Type);
    }
    GetComponent<Text>().text = str.ToString();
  }
}
