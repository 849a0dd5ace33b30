using System;
using System.IO;
using MelriLor.PCubed;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 3: on login the payload replaces the local config and card tables; a failed download reports PayloadFailed.
    /// </summary>
    [Collection("Engine")]
    public class Job03RemoteConfigTests
    {
        [Fact]
        public void RemoteConfigPayload()
        {
            Harness.Fresh();
            // The server's files with the attack card table added to the payload, one card renamed.
            string server = Path.Combine(Application.persistentDataPath, "server-files");
            Directory.CreateDirectory(Path.Combine(server, "Resources", "GameTest"));
            string shipped = Path.Combine(AppContext.BaseDirectory, "PCubed", "Server");
            File.Copy(Path.Combine(shipped, "settings.json"), Path.Combine(server, "settings.json"));
            File.Copy(Path.Combine(shipped, "Resources", "GameTest", "RemoteConfigGame.json"), Path.Combine(server, "Resources", "GameTest", "RemoteConfigGame.json"));
            string table = File.ReadAllText(Path.Combine(Resources.RootPath, "Data", "AttackCards.tsv"));
            File.WriteAllText(Path.Combine(server, "Resources", "GameTest", "AttackCards.tsv"), table.Replace("Fire Jab", "Server Jab"));
            GameScenes.Server.ServerFilesFolder = server;

            Assert.True(GameScenes.Boot(Program.MaxFrames));
            RemoteConfigManager config = PersistentObjectComponent<RemoteConfigManager>.Instance;
            Assert.Equal("GameTest", config.ResourceName);
            Assert.Equal(3, config.ConfigGame.Leagues.Length);
            Assert.Equal(120, (int)config.ConfigGame.Energy_BaseMaxEnergy);
            Assert.Equal("Server Jab", Data.Database.Instance.GetData<Data.AttackCardData>()[0].Name);
            Assert.True(OnlineState.Instance.IsPayloadLoaded());
        }

        [Fact]
        public void PayloadFailedWhenServerGoesAway()
        {
            Assert.True(Harness.Boot());
            RemoteConfigManager config = PersistentObjectComponent<RemoteConfigManager>.Instance;
            int offline = 0;
            OnlineState.OnPCubedGameOffline += () => offline++;

            // The refresh is due after 300 s; the request is sent, then the server goes away before answering.
            Engine.FrameStep = 301f;
            Engine.RunFrame();
            Engine.FrameStep = 1f / 30f;
            config.LoadConfigs();
            UnityEngine.Object.FindObjectOfType<PCubedManager>().Config.ServerAvailable = false;
            Engine.RunFrames(3);

            Assert.False(OnlineState.Instance.IsPayloadLoaded());
            Assert.False(OnlineState.Instance.IsGameOnline());
            Assert.True(offline > 0);
        }
    }
}
