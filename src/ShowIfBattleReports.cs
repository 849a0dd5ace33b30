/*
 * Shows an object and enables a button only while the battle report manager holds at least one
 * report. It refreshes on enable when the manager exists and again whenever reports become ready.
 * It also sets the CanBeDisabled animator flag if an Animator is present.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowIfBattleReports : MonoBehaviour
{
    public GameObject GameObjectToShow;
    public Button Button;

    void OnEnable()
    {
        var animator = GetComponent<Animator>();
        if (animator != null)
        {
            animator.SetBool("CanBeDisabled", true);
        }

        PersistentObjectComponent<BattleReportManager>.Instance.OnBattleReportsReady += Refresh;

        if (PersistentObjectComponent<BattleReportManager>.Exists())
        {
            Refresh();
        }
    }

    void OnDisable()
    {
        if (PersistentObjectComponent<BattleReportManager>.Exists())
        {
            PersistentObjectComponent<BattleReportManager>.Instance.OnBattleReportsReady -= Refresh;
        }
    }

    public void Refresh()
    {
        bool showButton = PersistentObjectComponent<BattleReportManager>.Instance.BattleReports.Count > 0;
        GameObjectToShow.SetActive(showButton);
        Button.interactable = showButton;
    }
}
