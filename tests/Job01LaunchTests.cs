/*
 * Drives the launch scene and checks both outcomes of its expansion-file check. With the file
 * present, the info panel stays hidden and MainMenu loads within 100 frames. With the file absent,
 * the screen waits on its download button, and pressing it fetches the file and then loads
 * MainMenu.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 1: the launch screen checks the expansion file, then loads the main menu.
    /// </summary>
    [Collection("Engine")]
    public class Job01LaunchTests
    {
        [Fact]
        public void LaunchAndObbCheck()
        {
            Harness.Fresh();
            Application.LoadLevel("Launch");
            LaunchScreen launch = Object.FindObjectOfType<LaunchScreen>();
            Engine.RunFrame();

            Assert.Equal(launch.FileInstalledText, launch.InfoText.text);
            Assert.False(launch.InfoPanel.activeSelf);
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "MainMenu", 100));
            Assert.NotNull(GameObject.FindGameObjectWithTag("UIRoot"));
        }

        [Fact]
        public void MissingObbIsDownloadedThenMenuLoads()
        {
            Harness.Fresh();
            // Set before the Launch level loads, so the screen's check (which the first test shows
            // has run after one frame) treats the file as not delivered.
            GooglePlayDownloader.DeliveredWithApp = false;
            Application.LoadLevel("Launch");
            LaunchScreen launch = Object.FindObjectOfType<LaunchScreen>();
            Engine.RunFrames(60);

            Assert.Equal(launch.FileUnavailableText, launch.InfoText.text);
            Assert.True(launch.DownloadButton.activeInHierarchy);
            // Sixty frames later the level is still Launch, so the screen does not move on without
            // the button press.
            Assert.Equal("Launch", Application.loadedLevelName);

            launch.OnDownloadPressed();
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "MainMenu", 300));
            Assert.True(File.Exists(Path.Combine(GooglePlayDownloader.GetExpansionFilePath(), GooglePlayDownloader.MainOBBFileName)));
        }
    }
}
