/*
 * Fills this object with one UI entry per battle report, using the win or loss template for each,
 * and shows the total XP and the win and loss counts. On enable it subscribes to the manager's
 * ready event. If the battle report tutorial step is done and the receiver says messages need
 * refreshing, it clears the list, shows the spinner and requests a refresh. Otherwise it calls the
 * ready handler at once, which hides the spinner and rebuilds the list. CollectAll needs a network
 * connection, then collects all XP and fires the exit trigger once private state syncs without a
 * server conflict.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using MelriLor.Core;
using UnityEngine.UI;
using Profile;

public class BattleReportPopulator : MonoBehaviour
{
    public GameObject LoadingSpinner;
    public GameObject BattleReportTemplateWin;
    public GameObject BattleReportTemplateLoss;
    public GameObject ButtonCollectAll;
    public Text ButtonCollectAllText;
    public Text TotalXPText;
    public Text WinsLossesText;
    public MonsterGraphicsLibrary MonsterGraphicsLibrary;

    /// <summary>
    /// Read from the profile in OnEnable; it decides whether a refresh is requested, whether later
    /// ready events rebuild the list, and whether the collect-all button is shown.
    /// </summary>
    private bool BattleReportNUFCompleted;
    /// <summary>
    /// Set after the first fill, so while the tutorial step is not done only the first ready event
    /// rebuilds the list.
    /// </summary>
    private bool Populated;

    private void ClearEntries()
    {
        //clean up
        foreach(Transform child in transform)
        {
            // Unity's Destroy takes effect at the end of the frame, so the old children are still
            // in the hierarchy during this frame.
            GameObject.Destroy(child.gameObject);
        }

        WinsLossesText.text = string.Empty;
        TotalXPText.text = string.Empty;    
	}

    private void PopulateEntries(List<UIBattleReportEntry.Data> messages)
    {
        //main call that populates all messages
        ClearEntries();

        long totalXPAcrossAll = 0;
        int numWins = 0;
        int numLosses = 0;

        //instantiate for each
        for (int i = 0; i < messages.Count; i++)
        {
            GameObject obj = null;

            UIBattleReportEntry.Data messageData = messages[i];

            bool OpponentWon = messages[i].OpponentWon;
            if (OpponentWon == true)
            {
                numLosses++;
                obj = Instantiate(BattleReportTemplateLoss, Vector3.zero, Quaternion.identity) as GameObject;
            }
            else
            {
                numWins++;
                obj = Instantiate(BattleReportTemplateWin, Vector3.zero, Quaternion.identity) as GameObject;
            }

            if (obj != null)
            {
                //set parent
                obj.transform.SetParent(transform, false);
                // Index 3 gives "battlereport_03", and index 100 gives "battlereport_100".
                obj.transform.name = string.Format("battlereport_{0:00}", i);

                UIBattleReportEntry entry = obj.GetComponent<UIBattleReportEntry>();
                //do Populate
                entry.Populate(messageData, MonsterGraphicsLibrary);

                // The total is read from the entry's data after Populate, not from messageData.
                totalXPAcrossAll += entry.BattleReportData.ExperienceGain;

            }
            else
            {
                Debug.LogWarning("Instantiated uiTemplate is null. Ignoring this message.");
            }
        }

        if (messages.Count > 0)
        {
            StringTableData strings = Database.Instance.GetData<Data.StringTableData>();

            // The button shows only when there is at least one report and the tutorial step is
            // done.
            ButtonCollectAll.SetActive(BattleReportNUFCompleted);
            string xp = strings.Translate("ID_XP_SMALL");
            // With 12345 XP, "N0" adds group separators, such as "12,345" in an English culture,
            // followed by the translated suffix.
            TotalXPText.text = totalXPAcrossAll.ToString("N0") + xp;

            // The translated format takes {0} as wins and {1} as losses.
            WinsLossesText.text = string.Format(strings.Translate("ID_TOTAL_WINS_LOSSES"), numWins, numLosses);
        }
        else
        {
            ButtonCollectAll.SetActive(false);
        }

        Populated = true;
    }

    public void OnEnable()
    {
        BattleReportManager.Instance.OnBattleReportsReady += OnBattleReportsReady;

        BattleReportNUFCompleted = PlayerProfile.NUF.NUFEvents[ProfileNUF.NUFEvent.TeachBattleReport];

        if (BattleReportNUFCompleted && PCubedMessageReceiver.Instance.ShouldRefreshMessages())
        {
            ClearEntries();

            LoadingSpinner.SetActive(true);
            LoadingSpinner.GetComponent<Animator>().Play("loading_wheel_anim");

            PCubedMessageReceiver.Instance.RefreshMessages();
        }
        else
        {
            // Without a refresh, the list is filled from the reports the manager already holds,
            // and the spinner is hidden.
            OnBattleReportsReady();
        }
    }

    void OnDisable()
    {
        // Unsubscribing is skipped when no manager exists.
        if (BattleReportManager.Exists())
            BattleReportManager.Instance.OnBattleReportsReady -= OnBattleReportsReady;
    }

    void OnBattleReportsReady()
    {
        LoadingSpinner.GetComponent<Animator>().StopPlayback();
        LoadingSpinner.SetActive(false);

        if (BattleReportNUFCompleted || Populated == false)
        {
            PopulateEntries(BattleReportManager.Instance.BattleReports);
        }
    }

    public void CollectAll()
    {
        if (NetworkState.CurrentState == NetworkState.Status.Offline)
        {
            PopupHandler.ShowErrorMessage(ErrorType.OnlineRequired);
            // Returns before the sync callback is registered and before any XP is collected.
            return;
        }

        MCTPCubedManager.Instance.FireWhenPrivateStateSynchronized(
        (conflictLoadedServer) =>
        {
            // If the sync loaded a conflicting server state, the screen stays open.
            if (conflictLoadedServer == false)
            {
                GetComponent<ButtonTrigger>().SetTrigger("battlereports.exit_screen");
            }
            
        });

        // This runs right after the callback is registered, not inside it, so collection does not
        // wait for the sync.
        BattleReportManager.Instance.CollectAllXP();
        
    }
}
