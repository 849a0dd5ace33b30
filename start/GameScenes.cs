using System;
using System.Collections.Generic;
using MelriLor.Advertising.Providers.Upsight;
using MelriLor.PCubed;
using MelriLor.Store;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Does the engine's part: builds in code what the scenes and the Application/PersistentObjects prefab
    /// hold for the boot, registers them, and runs the frame loop. The game's own classes do the rest.
    /// </summary>
    public static partial class GameScenes
    {
        /// <summary>The Resources path of the persistent objects prefab.</summary>
        public const string PersistentObjectsPath = "Application/PersistentObjects";

        /// <summary>The audio libraries' folder under Resources.</summary>
        public const string AudioLibraryPath = "Audio/";

        /// <summary>The server config the prefab's MCTPCubedManager is given (test and production alike); a test may change it before the boot.</summary>
        public static ConnectionConfig Server = new ConnectionConfig();

        /// <summary>Set by the game's online event during Boot.</summary>
        private static bool s_online;

        /// <summary>Set by the game's offline event during Boot.</summary>
        private static bool s_offline;

        /// <summary>Registers the prefab and the level builders (Launch, MainMenu, Loading, Battle).</summary>
        public static void RegisterAll()
        {
            Resources.Register(PersistentObjectsPath, BuildPersistentObjects());
            Application.RegisterLevel("Launch", BuildLaunch);
            Application.RegisterLevel("MainMenu", BuildMainMenu);
            Application.RegisterLevel("Loading", BuildLoading);
            Application.RegisterLevel("Battle", BuildBattle);
        }

        /// <summary>Loads the Launch level (RegisterAll must have run) and runs frames until the game goes online or offline (or maxFrames ran); returns whether it is online.</summary>
        public static bool Boot(int maxFrames)
        {
            s_online = false;
            s_offline = false;
            OnlineState.OnPCubedGameOnline += OnOnline;
            OnlineState.OnPCubedGameOffline += OnOffline;
            MCTPCubedManager.OnPCubedLoggedIn += OnLoggedIn;
            OnlineState.OnLeaderboardsReady += OnAnnouncement;
            try
            {
                Application.LoadLevel("Launch");
                Engine.RunUntil(() => s_online || s_offline, maxFrames);
                // One more frame lets LoadingBootstrap and the rest hear the same event.
                Engine.RunFrame();
            }
            finally
            {
                OnlineState.OnPCubedGameOnline -= OnOnline;
                OnlineState.OnPCubedGameOffline -= OnOffline;
                MCTPCubedManager.OnPCubedLoggedIn -= OnLoggedIn;
                OnlineState.OnLeaderboardsReady -= OnAnnouncement;
            }
            return s_online;
        }

        private static void OnLoggedIn()
        {
            User user = CoreObjectManager.ServiceManager.GetService<MelriLor.PCubed.Services.UserService>().CurrentUser;
            Debug.Log("[start] Logged in: user " + user.PCubedID + " (" + user.PrimaryAuthService.Type + ")");
        }

        private static void OnAnnouncement()
        {
            Debug.Log("[start] Tournament announcement: " + OnlineState.Instance.CurrentLeaderboardName);
        }

        private static void OnOnline()
        {
            s_online = true;
            Debug.Log("[start] Game online");
        }

        private static void OnOffline()
        {
            s_offline = true;
            Debug.Log("[start] Game offline");
        }

        /// <summary>The Application/PersistentObjects prefab: one object holding PersistentObjects and every persistent component with its serialized fields.</summary>
        public static GameObject BuildPersistentObjects()
        {
            GameObject go = Engine.NewPrefab("PersistentObjects");
            go.AddComponent<PersistentObjects>();
            go.AddComponent<DeviceQualityManager>();

            AudioManager audio = go.AddComponent<AudioManager>();
            audio.LibraryPath = AudioLibraryPath;
            audio.PreloadedLibraries = new[] { "GlobalAudio", "MenuAudio" };
            audio.NumberOfMusicChannels = 2;
            audio.NumberOfSFXChannels = 8;

            go.AddComponent<PCubedManager>();
            MCTPCubedManager pcubed = go.AddComponent<MCTPCubedManager>();
            Set(pcubed, "m_connectionConfig_Test", Server);
            Set(pcubed, "m_connectionConfig_Submission", Server);
            go.AddComponent<OnlineState>();

            RemoteConfigManager config = go.AddComponent<RemoteConfigManager>();
            config.ConfigGame = LocalConfigGame();
            config.ConfigAS = ScriptableObject.CreateInstance<RemoteConfigAS>();
            // The daily cards the prefab links, used until the payload's EventData replaces them.
            config.DailyCardData = Resources.Load<DailyCardResource>("Data/DailyCardData");
            config.LTEBannerData = Resources.Load<LTEBannerData>("Data/LTEBannerData");

            go.AddComponent<TemporaryRewards>();
            go.AddComponent<AnalyticsManager>();
            // The analytics providers register themselves with Analytics when enabled.
            Kontagent kontagent = go.AddComponent<Kontagent>();
            kontagent.AndroidSettings = new Kontagent.KontagentSettings { ProductionKey = "kontagent-key" };
            kontagent.iOSSettings = new Kontagent.KontagentSettings();
            go.AddComponent<Omniture>();
            go.AddComponent<InboxManager>();
            go.AddComponent<Test.SoakTestRunner>().TestObjects = new GameObject[0];
            go.AddComponent<CurrentMatch>();
            go.AddComponent<ButtonTrigger>();
            LeaderboardsCache leaderboards = go.AddComponent<LeaderboardsCache>();
            TopRankedPlayersCache topRanked = go.AddComponent<TopRankedPlayersCache>();
            go.AddComponent<LTEManager>();
            go.AddComponent<BattleReportManager>();
            go.AddComponent<DailyCardManager>();
            go.AddComponent<AdvertisingManager>();
            Upsight upsight = go.AddComponent<Upsight>();
            upsight.UpsightSettingsAndroid = new Upsight.UpsightSettings { AppToken = "upsight-token", AppSecret = "upsight-secret" };
            // Slot 0 is the start screen's, slot 1 the leaderboards'.
            upsight.UpsightSettingsAndroid.AdPlacementIds.AddRange(new[] { "start_slot", "leaderboard_slot" });
            go.AddComponent<MelriLor.Advertising.Providers.Fyber.Fyber>();
            go.AddComponent<MatchResults>();
            go.AddComponent<RewardHandler>();
            PrizeTierTextures prizes = go.AddComponent<PrizeTierTextures>();
            TopTierBadgeData badges = ScriptableObject.CreateInstance<TopTierBadgeData>();
            badges.Data = new List<TopTierBadgeData.BadgeData>();
            Set(prizes, "m_topTierBadgeData", badges);
            go.AddComponent<RewardTierManager>();
            go.AddComponent<PCubedMessageReceiver>();
            go.AddComponent<ReplayKitManager>();
            go.AddComponent<PCubedMessageSender>();
            go.AddComponent<UITaskMachineRunner>();
            go.AddComponent<TournamentTimer>();
            go.AddComponent<SecurityScore>();
            go.AddComponent<MCTStoreManager>();
            // The shipped products load by path; ProductCatalogueConfig (beside PCubedManager) downloads the remote catalogue.
            ProductCatalogue catalogue = ScriptableObject.CreateInstance<ProductCatalogue>();
            catalogue.Products.Add(new ResourcesObject { ResourcePath = "Store/PCPackSmall" });
            go.AddComponent<StoreManager>().Catalogue = catalogue;
            go.AddComponent<ProductCatalogueConfig>();
            go.AddComponent<AndroidBackButton>();
            go.AddComponent<ProfileAutosave>();
            go.AddComponent<CumulativeRewards>();
            CacheManager caches = go.AddComponent<CacheManager>();
            caches.CacheL = leaderboards;
            caches.CacheTRP = topRanked;
            return go;
        }

        /// <summary>The local RemoteConfigGame the prefab links (the game's defaults, with the leagues).</summary>
        public static RemoteConfigGame LocalConfigGame()
        {
            RemoteConfigGame game = ScriptableObject.CreateInstance<RemoteConfigGame>();
            game.name = "RemoteConfigGame";
            game.Leagues = new[]
            {
                new League { LeagueIndex = 1, Name = "ID_LEAGUE_1", MinAwe = 0, MaxAwe = 139 },
                new League { LeagueIndex = 2, Name = "ID_LEAGUE_2", MinAwe = 140, MaxAwe = 100000, IsTopTier = true },
            };
            return game;
        }

        /// <summary>The Launch level: the LaunchScreen with its info panel.</summary>
        public static void BuildLaunch()
        {
            GameObject go = new GameObject("LaunchScreen");
            go.SetActive(false);
            LaunchScreen launch = go.AddComponent<LaunchScreen>();
            launch.InfoPanel = Child(go, "InfoPanel", false);
            launch.InfoText = Child(launch.InfoPanel, "InfoText", true).AddComponent<Text>();
            launch.DownloadButton = Child(launch.InfoPanel, "DownloadButton", false);
            launch.StorageUnavailableText = "No storage available";
            launch.FileUnavailableText = "The game data must be downloaded";
            launch.FileInstalledText = "Game data installed";
            go.SetActive(true);
        }

        /// <summary>The MainMenu level: the object tagged UIRoot (UIRoot, Animator, Scenes/Popups children, LoadingBootstrap), OnEnterMainMenu, and the objects tagged ErrorPopup and InputShield.</summary>
        public static void BuildMainMenu()
        {
            GameObject root = new GameObject("UIRoot");
            root.SetActive(false);
            root.tag = "UIRoot";
            UIRoot ui = root.AddComponent<UIRoot>();
            root.AddComponent<Animator>();
            ui.Scenes = Child(root, "Scenes", true).transform;
            ui.Popups = Child(root, "Popups", true).transform;
            ui.PopupsOverFrame = Child(root, "PopupsOverFrame", true).transform;
            Child(ui.Scenes.gameObject, "Start", true);

            GameObject leaderboards = Child(ui.Scenes.gameObject, "Leaderboards", false);
            ShowLeaderboardExitButtons exits = leaderboards.AddComponent<ShowLeaderboardExitButtons>();
            exits.ExitButtonsDefault = Child(leaderboards, "ExitButtonsDefault", true);
            exits.ExitButtonsResults = Child(leaderboards, "ExitButtonsResults", false);

            // On the UIRoot itself: NUFButtonTrigger looks for NUFControllers there, and the steps set triggers on its Animator.
            NUFUIFlowController nuf = root.AddComponent<NUFUIFlowController>();
            nuf.Definitions = new NUFStepDefinition[0];

            // On the tagged root itself: CardStore reads it from there.
            OnEnterMainMenu enter = root.AddComponent<OnEnterMainMenu>();
            enter.Leaderboards = exits;
            enter.NUFUIFlowController = nuf;

            Child(root, "LoadingBootstrap", true).AddComponent<LoadingBootstrap>();

            // The objects PopupHandler and InputShield find by tag.
            ErrorPopup(ui.PopupsOverFrame.gameObject);
            GameObject shield = Child(root, "InputShield", true);
            shield.tag = "InputShield";
            shield.AddComponent<Image>().enabled = false;
            root.SetActive(true);
        }

        /// <summary>The Loading level: OnEnterLoading with its loading screen.</summary>
        public static void BuildLoading()
        {
            GameObject go = new GameObject("Loading");
            go.SetActive(false);
            go.AddComponent<OnEnterLoading>().LoadingScreen = Child(go, "LoadingScreen", false);
            go.SetActive(true);
        }

        /// <summary>The object tagged ErrorPopup that PopupHandler shows errors on (the MainMenu and Battle levels each hold one).</summary>
        private static void ErrorPopup(GameObject parent)
        {
            GameObject error = Child(parent, "ErrorPopup", true);
            error.tag = "ErrorPopup";
            error.AddComponent<Text>();
            error.AddComponent<Animator>();
            ErrorMessage popup = error.AddComponent<ErrorMessage>();
            popup.ErrorText = TextChild(error, "ErrorText");
            popup.HeaderText = TextChild(error, "HeaderText");
            popup.LoadingSpinner = Child(error, "LoadingSpinner", true);
            popup.LoadingSpinner.AddComponent<Animator>();
            popup.CloseButton = Child(error, "CloseButton", true);
            popup.GraphicsObject = Child(error, "Graphics", false);
            popup.PCubedID = Child(error, "PCubedID", true);
        }

        /// <summary>A child object of parent, active or not, as a scene holds it.</summary>
        public static GameObject Child(GameObject parent, string name, bool active = true)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        private static GameObject TextChild(GameObject parent, string name)
        {
            GameObject go = Child(parent, name, true);
            go.AddComponent<Text>();
            return go;
        }

        /// <summary>Sets a serialized field (private or inherited ones too), as the inspector would.</summary>
        public static void Set(object target, string name, object value)
        {
            System.Reflection.FieldInfo field = null;
            for (Type type = target.GetType(); field == null; type = type.BaseType)
            {
                field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            }
            field.SetValue(target, value);
        }
    }
}
