/*
 * Writes the battle report count into the attached Text as a badge label. It updates on enable
 * when the manager exists and whenever reports become ready.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ShowNumBattleReports : MonoBehaviour
{
    void OnEnable()
    {
        PersistentObjectComponent<BattleReportManager>.Instance.OnBattleReportsReady += UpdateText;

        if (PersistentObjectComponent<BattleReportManager>.Exists())
        {
            UpdateText();
        }
    }

    void OnDisable()
    {
        if (PersistentObjectComponent<BattleReportManager>.Exists())
        {
            PersistentObjectComponent<BattleReportManager>.Instance.OnBattleReportsReady -= UpdateText;
        }
    }

    public void UpdateText()
    {
        int numReports = PersistentObjectComponent<BattleReportManager>.Instance.BattleReports.Count;
        string displayText = numReports.ToString();
        // Counts above 9 show as "9+" and zero shows nothing, so 3 displays "3" and 12 displays
        // "9+".
        if (numReports > 9) displayText = "9+";
        else if (numReports == 0) displayText = string.Empty;

        gameObject.GetComponent<Text>().text = displayText;
    }
}
