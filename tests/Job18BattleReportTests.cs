/*
 * Checks that battle reports sent to the player as server messages show up in the battle reports
 * list, give city XP when collected, and are then removed from the server. BootWithReports boots
 * online, sends the messages and lets time pass so the game fetches them. It also records the
 * player's ID in m_id, which every test later uses to query the server's mailbox. Report builds
 * one message, and Screen assembles the list screen that the populator fills.
 */
using System;
using System.Collections.Generic;
using Inbox;
using MelriLor.PCubed;
using Profile;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 18: battle reports from the server's messages; city XP collected; the messages marked read.
    /// </summary>
    [Collection("Engine")]
    public class Job18BattleReportTests
    {
        /// <summary>
        /// The player's ID, set by BootWithReports; tests pass it to GetMessages and SetBanned, so
        /// they must boot first.
        /// </summary>
        private long m_id;

        /// <summary>Boots online with the battle report tip seen; the attackers' reports are sent to the player; the 5-minute poll fetches them.</summary>
        private void BootWithReports(params Dictionary<string, object>[] reports)
        {
            Assert.True(Harness.Boot());
            PlayerProfile.NUF.NUFEvents[ProfileNUF.NUFEvent.TeachBattleReport] = true;
            m_id = PlayerProfile.PCubed.PCubedID;
            for (int i = 0; i < reports.Length; i++)
            {
                LocalServer.Current.SendMessage(m_id, reports[i], 3 + i);
            }
            // Six minutes is more than the five-minute poll interval, so at least one fetch has
            // run before the test continues.
            Harness.PassMinutes(6);
        }

        private static Dictionary<string, object> Report(string alias, long opponentWon, long xp)
        {
            // Every report uses the same rank, monster, loss and a 1.5 multiplier; only the winner
            // flag, alias and base XP vary. A base of 4 gives ExperienceGain 6 once the multiplier
            // is applied.
            return Harness.Message(PCubedMessageType.PCubedBattleReport, "OpponentWon", opponentWon, "OpponentAlias", alias, "OpponentRank", 2L,
                "OpponentMonster", 0L, "OpponentMonsterLevel", 3L, "PopulationLoss", 25L, "ExperienceGain", xp, "ExperienceGainMultiplier", 1.5);
        }

        private static GameObject EntryTemplate()
        {
            GameObject template = Engine.NewPrefab("BattleReportTemplate");
            UIBattleReportEntry entry = template.AddComponent<UIBattleReportEntry>();
            entry.MonsterHead = GameScenes.Add<Image>(template, "Head");
            // The fields are set by name, so these strings must match the entry's field names
            // exactly.
            GameScenes.Set(entry, "m_textOpponentName", GameScenes.Add<Text>(template, "Name"));
            GameScenes.Set(entry, "m_textXP", GameScenes.Add<Text>(template, "XP"));
            return template;
        }

        /// <summary>The battle reports screen as the scene holds it (the list, its spinner, texts and collect button; monster art blank).</summary>
        private static BattleReportPopulator Screen()
        {
            GameObject screen = GameScenes.Child(SceneParts.UI.Scenes.gameObject, "BattleReports", false);
            GameObject list = GameScenes.Child(screen, "List");
            list.AddComponent<ButtonTrigger>();
            BattleReportPopulator populator = list.AddComponent<BattleReportPopulator>();
            populator.LoadingSpinner = GameScenes.Child(screen, "Spinner", false);
            populator.LoadingSpinner.AddComponent<Animator>();
            populator.ButtonCollectAll = GameScenes.Child(screen, "CollectAll", false);
            populator.TotalXPText = GameScenes.Add<Text>(screen, "TotalXP");
            populator.WinsLossesText = GameScenes.Add<Text>(screen, "WinsLosses");
            populator.BattleReportTemplateWin = EntryTemplate();
            // Wins and losses share one kind of template, so entries can be checked the same way
            // whichever side won.
            populator.BattleReportTemplateLoss = EntryTemplate();
            MonsterGraphicsLibrary art = ScriptableObject.CreateInstance<MonsterGraphicsLibrary>();
            MonsterGraphics graphics = new MonsterGraphics { BattlePortraits = new MonsterBattlePortraits { Default = new ResourcesObject { ResourcePath = "Art/Portrait" } } };
            // Every monster shares one portrait, so entries can be drawn whichever monster a
            // report names.
            art.Boathead = art.Ferocious = art.Reginald = art.Shigoto = graphics;
            populator.MonsterGraphicsLibrary = art;
            // Activated only after every reference is set; the test counts the entries right after
            // this returns.
            screen.SetActive(true);
            return populator;
        }

        [Fact]
        public void BattleReportsAndCityXP()
        {
            BootWithReports(Report("RAIDER", 1, 4), Report("LOSER", 0, 2));
            Assert.Equal(2, BattleReportManager.Instance.BattleReports.Count);
            int exp = PlayerProfile.City.Exp;

            BattleReportPopulator populator = Screen();
            Assert.Equal(2, populator.transform.childCount);
            Assert.True(populator.ButtonCollectAll.activeSelf);
            UIBattleReportEntry first = populator.transform.GetChild(0).GetComponent<UIBattleReportEntry>();
            Assert.Equal("RAIDER", first.transform.Find("Name").GetComponent<Text>().text);
            // The base XP of 4 times the multiplier of 1.5 gives 6.
            Assert.Equal(6, first.BattleReportData.ExperienceGain);

            // One report's button, then collect all: XP for each once, every message read on the server.
            first.OnButtonPress();
            Engine.RunFrames(5);
            Assert.Equal(exp + 6, PlayerProfile.City.Exp);
            // Pressing one entry removes only that report, locally and on the server.
            Assert.Single(BattleReportManager.Instance.BattleReports);
            Assert.Single(LocalServer.Current.GetMessages(m_id));

            populator.CollectAll();
            // Collecting all closes the screen; the wait gives up after 600.
            Assert.True(Engine.RunUntil(() => SceneParts.Flow.IsTriggerSet("battlereports.exit_screen"), 600));
            Engine.RunFrames(2);
            // The first report gave 6, and the second gives its base of 2 times 1.5, which is 3,
            // for 9 in total. Each report is counted once.
            Assert.Equal(exp + 9, PlayerProfile.City.Exp);
            Assert.Empty(LocalServer.Current.GetMessages(m_id));
            Assert.Empty(BattleReportManager.Instance.BattleReports);
        }

        [Fact]
        public void NoXPWhenTheServerRefusesTheRead()
        {
            BootWithReports(Report("RAIDER", 1, 4));
            int exp = PlayerProfile.City.Exp;
            // A banned player's read is refused, so neither the XP nor the message removal may
            // happen.
            LocalServer.Current.SetBanned(m_id, true);

            BattleReportManager.Instance.CollectAllXP();
            Engine.RunFrames(10);

            Assert.Equal(exp, PlayerProfile.City.Exp);
            Assert.Single(LocalServer.Current.GetMessages(m_id));
        }

        [Fact]
        public void ExpiredOrInvalidReportsAreDropped()
        {
            Dictionary<string, object> noAlias = Report("X", 0, 2);
            // The second message lacks OpponentRank and is rejected while it is parsed, so only
            // RAIDER remains.
            noAlias.Remove("OpponentRank");
            BootWithReports(Report("RAIDER", 1, 4), noAlias);
            Assert.Single(BattleReportManager.Instance.BattleReports);

            // Four days later the remaining report has expired and is dropped on the next frames.
            Harness.ServerClockForward(TimeSpan.FromDays(4));
            Engine.RunFrames(2);

            Assert.Empty(BattleReportManager.Instance.BattleReports);
        }
    }
}
