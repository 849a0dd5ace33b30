/*
 * Drives a level share from the Share popup to the Android share chooser, and checks when
 * ReplayKit may record. ShareScreen adds a SocialShare and a SocialSharePopulator to the scene's
 * Share child and wires both. ShareAndScreenRecording calls ShareLevel, checks what the popup
 * shows, then runs frames until OnShareComplete has counted once. After that it checks the new PNG
 * in the temporary cache, the logged share text and the order of the Java calls. The ReplayKit
 * test finds a preview only once recording is enabled and the tutorial is at Complete.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelriLor.Analytics;
using Profile;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 33: a share fills the Share popup, saves a screenshot of its zone as a PNG and hands it
    /// to Android's share chooser with the Twitter text; ReplayKit records only when enabled.
    /// </summary>
    [Collection("Engine")]
    public class Job33ShareTests
    {
        /// <summary>PopupsOverFrame/Share as the scene holds it (inactive until a share).</summary>
        private static SocialShare ShareScreen()
        {
            GameObject share = GameScenes.Child(SceneParts.UI.PopupsOverFrame.gameObject, "Share", false);
            SocialShare social = share.AddComponent<SocialShare>();
            social.Flash = GameScenes.Child(share, "Flash", false);
            social.ScreenShotZone = GameScenes.Add<RectTransform>(share, "Zone");
            // A 40 by 30 size gives the screenshot zone an area with pixels to capture.
            social.ScreenShotZone.sizeDelta = new Vector2(40, 30);
            SocialSharePopulator populator = share.AddComponent<SocialSharePopulator>();
            populator.CardShareRoot = GameScenes.Child(share, "Card");
            populator.LeaderboardShareRoot = GameScenes.Child(share, "Leaderboard");
            populator.LevelShareRoot = GameScenes.Child(share, "Level");
            populator.Title = GameScenes.Add<Text>(populator.LevelShareRoot, "Title");
            // There are two faces, at index 0 and 1; the test later expects face 1 to be active
            // only when the profile monster's Index is 1.
            populator.LevelShareMonsterFaces = new[] { GameScenes.Child(populator.LevelShareRoot, "Face0"), GameScenes.Child(populator.LevelShareRoot, "Face1") };
            return social;
        }

        [Fact]
        public void ShareAndScreenRecording()
        {
            Assert.True(Harness.Boot());
            SocialShare share = ShareScreen();
            SocialSharePopulator populator = share.GetComponent<SocialSharePopulator>();
            List<string> log = new List<string>();
            // The handler collects the text of each engine log line, so the share message can be
            // searched for after the flash has run.
            System.Action<string, string> logged = (type, text) => log.Add(text);
            Engine.LogMessage += logged;
            int shared = 0;
            // OnShareComplete is a static hook, so this assignment replaces any earlier handler;
            // the counter is what RunUntil waits on.
            SocialShare.OnShareComplete = () => shared++;
            // The files already in the cache are noted first, so that only the file this share
            // writes is picked out afterwards.
            string[] before = Directory.GetFiles(Application.temporaryCachePath);
            ProfileMonster monster = PlayerProfile.Monster;

            SocialShare.ShareLevel();
            Assert.True(share.gameObject.activeSelf);
            Assert.True(share.Flash.activeSelf);
            Assert.True(populator.LevelShareRoot.activeSelf);
            Assert.False(populator.CardShareRoot.activeSelf);
            Assert.Equal("Level " + monster.Level, populator.Title.text);
            // Face 1's active state must equal whether the monster's Index is 1, so this one check
            // covers either monster.
            Assert.Equal(monster.Index == 1, populator.LevelShareMonsterFaces[1].activeSelf);
            Assert.Contains("UI/SocialShare/Level", Analytics.SentEvents.Select(e => e.Name));
            // The Java calls of the share itself (the event above went to Kontagent through Java too).
            int calls = AndroidJavaObject.Calls.Count;

            // The screenshot is taken after the flash, then the chooser is started and the popup closes.
            Assert.True(Engine.RunUntil(() => shared == 1, 120));
            // The handler comes off before the checks, so log lines from later tests do not reach
            // this list.
            Engine.LogMessage -= logged;
            Assert.False(share.gameObject.activeSelf);
            // Except(before) keeps only the files added since the share began, and Assert.Single
            // fails if none or several were written.
            string png = Assert.Single(Directory.GetFiles(Application.temporaryCachePath, "MCT_ScreenShot_*.png").Except(before));
            // The first four bytes must equal the start of the fixed PNG signature, which shows
            // encoded image data was written and not an empty file.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4));
            Assert.Contains(log, l => l.EndsWith(monster.Name + " reached level " + monster.Level + "! http://share.example/game"));
            // Skip(calls) drops the calls made before the flash, including the analytics event's
            // call. What remains is the share's own order: get the activity, build an intent with
            // two extras and a type, then start the chooser.
            Assert.Equal(new[]
            {
                "com.unity3d.player.UnityPlayer.currentActivity", "android.content.Intent.<init>", "android.content.Intent.putExtra",
                "android.net.Uri.parse", "android.content.Intent.putExtra", "android.content.Intent.setType",
                "android.content.Intent.createChooser", "com.unity3d.player.UnityPlayer.startActivity",
            }, AndroidJavaObject.Calls.Skip(calls));
        }

        [Fact]
        public void RecordingNeedsAutoRecordAndTheTutorialDone()
        {
            Assert.True(Harness.Boot());
            ReplayKitManager replayKit = ReplayKitManager.Instance;
            GameObject shareButton = new GameObject("ShareRecording");
            shareButton.AddComponent<ReplayKitShare>();
            // A new GameObject starts active, so this check shows that adding ReplayKitShare
            // deactivates it.
            Assert.False(shareButton.activeSelf);

            // Before recording is enabled, a start and stop leaves no preview.
            replayKit.StartRecording();
            replayKit.StopRecording();
            Assert.False(replayKit.PreviewAvailable);
            // Enabling recording is not enough on its own while the tutorial is unfinished.
            replayKit.ToggleRecordingEnabled(true);
            replayKit.StopRecording();
            Assert.False(replayKit.PreviewAvailable);

            // With the tutorial at Complete and recording enabled, a start and stop gives a
            // preview, and discarding that preview clears the flag again.
            Job28NUFFlowTests.AdvanceTo(ProfileNUF.NUFStep.Complete);
            replayKit.StartRecording();
            replayKit.StopRecording();
            Assert.True(replayKit.PreviewAvailable);
            replayKit.DiscardRecording();
            Assert.False(replayKit.PreviewAvailable);
        }
    }
}
