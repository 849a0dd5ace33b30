/*
 * When the close button is clicked, this finds the object tagged UIRoot, looks up its
 * BattleReports scene child and re-enables that scene's battle report button. If the root or the
 * child is missing, it does nothing.
 */
using UnityEngine;

public class NUFBattleReportButtonTrigger : MonoBehaviour
{
    public void OnCloseButtonClicked()
    {
        GameObject root = GameObject.FindGameObjectWithTag("UIRoot");
        if (root != null)
        {
            UIRoot uiRoot = root.GetComponent<UIRoot>();
            GameObject battleReportsRoot = uiRoot.Scenes.GetChildByName("BattleReports");
            if (battleReportsRoot != null)
            {
                NUFBattleReportButtonReference buttonRef = battleReportsRoot.GetComponent<NUFBattleReportButtonReference>();
                buttonRef.SetEnabled(true);
            }
        }
    }
}
