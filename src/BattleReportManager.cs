/*
 * Keeps the player's battle report entries, mixing offline entries (no GameMessage) with
 * server-backed ones built from game messages. ReplaceGameMessages and AddBattleReportEntry
 * rebuild the list while keeping offline entries, then raise OnBattleReportsReady. Update expires
 * and drops server entries every frame. CollectAllXP starts a coroutine that flags each server
 * report as read, waits for every callback, then awards the summed XP of successful and offline
 * reports to the city and saves the profile. The list is edited in place, so listeners re-read
 * BattleReports whenever the event fires.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Data;
using System;

public class BattleReportManager : PersistentObjectComponent<BattleReportManager> {
    public List<UIBattleReportEntry.Data> BattleReports { get; private set; }

    public event System.Action OnBattleReportsReady;

    public void BattleReportsReady()
    {
        if (OnBattleReportsReady != null)
        {
            OnBattleReportsReady();
        }
    }

	void Awake () {
        BattleReports = new List<UIBattleReportEntry.Data>();
	}

    /// <summary>
    /// Server-backed entries are dropped first. Only messages of BattleReport type that pass
    /// Validate are added back, and offline entries survive untouched.
    /// </summary>
    public void ReplaceGameMessages(List<GameMessage> newGameMessages)
    {
        ClearGameMessages();
        foreach (GameMessage message in newGameMessages)
        {
            if (message.Type == Inbox.GameMessageType.BattleReport && message.Validate())
            {
                UIBattleReportEntry.Data report = new UIBattleReportEntry.Data();
                report.FromGameMessage(message);
                BattleReports.Add(report);
            }
        }

        // Sorts by GameMessage expiry time, soonest first. Offline entries have no message and
        // sort ahead of every server entry, e.g. [server expiring at 50, offline, server at 20]
        // becomes [offline, 20, 50].
        BattleReports.Sort((UIBattleReportEntry.Data a, UIBattleReportEntry.Data b) =>
        {
            if (a.GameMessage != null && b.GameMessage != null)
                return a.GameMessage.ExpiryTime.CompareTo(b.GameMessage.ExpiryTime);
            else
                if (a.GameMessage == null) return b.GameMessage == null ? 0 : -1;
                else if (b.GameMessage == null) return 1;
            return 0;
        });

        BattleReportsReady();
    }

    /// <summary>
    /// Server-backed entries are removed before the new entry is added, so afterwards only offline
    /// entries and this data remain until the next ReplaceGameMessages.
    /// </summary>
    public void AddBattleReportEntry(UIBattleReportEntry.Data data)
    {
        ClearGameMessages();
        BattleReports.Add(data);
        BattleReportsReady();
    }

    // Clear all game message BRs except offline BRs
    void ClearGameMessages()
    {
        List<UIBattleReportEntry.Data> offlineBattleReports = new List<UIBattleReportEntry.Data>();
        foreach (UIBattleReportEntry.Data brashRecieptOfDominance in BattleReports)
        {
            if (brashRecieptOfDominance.GameMessage == null)
            {
                offlineBattleReports.Add(brashRecieptOfDominance);
            }
        }
        BattleReports.Clear();
        BattleReports.AddRange(offlineBattleReports);
    }

    void Update()
    {
        if (BattleReports == null)
            return;

        bool expiredGameMessage = false;
        // Walks backwards so RemoveAt(i) does not shift entries still to be visited.
        for (int i = BattleReports.Count - 1; i >= 0; --i)
        {
            if (BattleReports[i].GameMessage != null)
            {
                // Messages past their expiry are told to Expire, and entries that are read or
                // expired are removed. Both cases set one flag, so the event fires at most once
                // per frame.
                if (BattleReports[i].GameMessage.HasExpired())
                {
                    BattleReports[i].GameMessage.Expire();
                    expiredGameMessage = true;
                }

                if (BattleReports[i].GameMessage.IsRead || BattleReports[i].GameMessage.IsExpired)
                {
                    BattleReports.RemoveAt(i);
                    expiredGameMessage = true;
                }
            }
        }

        if (expiredGameMessage)
            BattleReportsReady();
    }

    public void CollectAllXP()
    {
        PopupHandler.ShowLoadingPopup("ID_CONNECTION_PROGRESS");
        StartCoroutine(ReadBattleReports());
    }

    IEnumerator ReadBattleReports()
    {
        List<UIBattleReportEntry.Data> offlineReports = new List<UIBattleReportEntry.Data>();
        List<UIBattleReportEntry.Data> successReports = new List<UIBattleReportEntry.Data>();
        List<UIBattleReportEntry.Data> failureReports = new List<UIBattleReportEntry.Data>();

        // Each offline entry is counted at once and each server entry when its callback runs, so
        // the wait below ends only when every entry is accounted for.
        int totalReports = BattleReports.Count;
        for (int i = 0; i < BattleReports.Count; ++i)
        {
            UIBattleReportEntry.Data report = BattleReports[i];
            if (report.GameMessage != null)
            {
                ProcessServerBattleReport(i, successReports, failureReports);
            }
            else
            {
                // OR-ing means a single boosted offline report leaves LastCityXPBoosted set.
                PersistentObjectComponent<TemporaryRewards>.Instance.LastCityXPBoosted |= report.ExperienceBoosted;
                offlineReports.Add(report);
            }
        }

        // Wait for all game messages to have been successful or failed
        while ((offlineReports.Count + successReports.Count + failureReports.Count) < totalReports)
        {
            // Checks once per frame; if a FlagMessageAsRead callback never runs, the coroutine
            // keeps waiting and awards no XP.
            yield return new WaitForEndOfFrame();
        }

        // Process successful game messages
        int totalExperienceGain = 0;
        foreach (UIBattleReportEntry.Data report in successReports)
        {
            // Failed reports add nothing, and each gain is cast to int before summing, so 10.7 and
            // 5.9 would add 15.
            totalExperienceGain += (int)report.ExperienceGain;
        }
        foreach (UIBattleReportEntry.Data report in offlineReports)
        {
            totalExperienceGain += (int)report.ExperienceGain;
        }
        Profile.PlayerProfile.City.AddExperience(totalExperienceGain);
        Profile.PlayerProfile.Save();

        // Remove the offline reports; game messages flagged as read are removed in Update
        BattleReports.RemoveRange(offlineReports);

        // When SynchronisePrivateUserState returns true, the loading popup is left showing here.
        if (PersistentObjectComponent<MCTPCubedManager>.Instance.SynchronisePrivateUserState(false) == false)
        {
            PopupHandler.HideLoadingPopup();
        }
    }

    /// <summary>
    /// i is used only in the log line; data is read at call time, so the callback adds that entry
    /// regardless of later changes to the list.
    /// </summary>
    private void ProcessServerBattleReport(int i, List<UIBattleReportEntry.Data> successList, List<UIBattleReportEntry.Data> failList)
    {
        UIBattleReportEntry.Data data = BattleReports[i];
        data.GameMessage.FlagMessageAsRead(false, delegate(bool success)
        {
            // Success :)
            if (success)
            {
                Debug.Log(string.Format("Adding experience for #{0} {1}: {2}XP", i, data.PlayerAlias, data.ExperienceGain));
                successList.Add(data);
            }
            // Failure :(
            else
            {
                failList.Add(data);
                Debug.LogWarning("Failed to flag battle report as read. " + data.ExperienceGain + "XP not awarded");
            }
        });
    }
}
