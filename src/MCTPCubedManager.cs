using MelriLor.Core.Storage;
using MelriLor.PCubed;
using UnityEngine;
using PCubed = MelriLor.PCubed;

[RequireComponent(typeof(PCubedManager))]
public class MCTPCubedManager : PersistentObjectComponent<MCTPCubedManager>
{
    private const string PCUBED_KEY = "PCubedUser";
    private const string PCUBED_DICT_TYPE = "Type";
    private const string PCUBED_DICT_ID = "ID";
    private const string PCUBED_DICT_TOKEN = "Token";

    public bool LoggedIn { get; private set; }
    public bool IsTestServer { get; private set; }

    public delegate void PCubedEvent();
    public static event PCubedEvent OnPCubedLoggedIn;

    public delegate void UserStateSyncEvent(bool conflictLoadedServer);
    public static event UserStateSyncEvent OnPrivateUserStateSynchronized;
    public static event PCubedEvent OnPCubedRefreshServices;
    public bool FacebookAuthenticated { get { return m_storedUser != null && m_storedUser.PrimaryAuthService.Type == "facebook"; } }
    public static void PCubedLoggedIn()
    {
        if (OnPCubedLoggedIn != null)
        {
            OnPCubedLoggedIn();
        }
    }

    public static void PCubedRefreshServices()
    {
        if (OnPCubedRefreshServices != null)
        {
            OnPCubedRefreshServices();
        }
    }

    public void Start()
    {
        m_pCubed = GetComponent<PCubedManager>();

        m_pCubed.ReadyStateChanged += OnReadyStateChanged;

        ((MelriLor.PCubed.IRequestErrorHandler)m_pCubed).AddErrorHandler(MelriLor.PCubed.Error.ServiceUnavailable, OnBadSession);
        ((MelriLor.PCubed.IRequestErrorHandler)m_pCubed).AddErrorHandler(MelriLor.PCubed.Error.Unknown, OnBadSession);
        ((MelriLor.PCubed.IRequestErrorHandler)m_pCubed).AddErrorHandler(MelriLor.PCubed.Error.InternalError, OnBadSession);
        ((MelriLor.PCubed.IRequestErrorHandler)m_pCubed).AddErrorHandler(MelriLor.PCubed.Error.ExpiredSession, OnBadSession);
        ((MelriLor.PCubed.IRequestErrorHandler)m_pCubed).AddErrorHandler(MelriLor.PCubed.Error.InvalidSession, OnBadSession);
        ((MelriLor.PCubed.IRequestErrorHandler)m_pCubed).AddErrorHandler(MelriLor.PCubed.Error.OldAppVersion, ShowErrorPopup);
        ((MelriLor.PCubed.IRequestErrorHandler)m_pCubed).AddErrorHandler(MelriLor.PCubed.Error.HTTPUnhandled, ShowErrorPopup);
        ((MelriLor.PCubed.IRequestErrorHandler)m_pCubed).AddErrorHandler(MelriLor.PCubed.Error.UserBanned, ShowUserBanned);
        ((MelriLor.PCubed.IRequestErrorHandler)m_pCubed).AddErrorHandler(MelriLor.PCubed.Error.InvalidFacebookToken, OnBadSession);
        ((MelriLor.PCubed.IRequestErrorHandler)m_pCubed).AddErrorHandler(MelriLor.PCubed.Error.InvalidGoogleToken, OnBadSession);

        m_waitForReadyTimeout = new Timeout(30.0f);

        if (Profile.PlayerSettings.Instance.Config.UsePCubedTestServer)
        {
            ConnectToTest();
        }
        else
        {
            ConnectToProduction();
        }

        PCubed.CoreObjectManager.ServerConnection.SetLanguageAcceptHeader(PCubed.AppIntegration.SystemLanguageHeaderMappings.GetHeaderStringFromSystemLanguage(SystemLanguage.English));

        MelriLor.Notifications.PushNotifications.Instance.DeviceRegistered += OnPushNotficationsRegistered;
        MelriLor.Notifications.PushNotifications.Instance.DeviceRegistrationError += OnPushNotificationRegisterFailed;
        RegisterDeviceForPushNotifications();

        m_userStateService = PCubed.CoreObjectManager.ServiceManager.GetService<PCubed.Services.PrivateUserStateService>();
    }

    public void RegisterDeviceForPushNotifications()
    {
        bool usePush = false;
#if HAS_PUSH
		usePush = true;
#endif

        if(usePush)
        {
			Debug.Log("Attempting to register device for push notifications");
            MelriLor.Notifications.PushNotifications.Instance.RegisterDevice();
        }
	}
			
    void OnPushNotficationsRegistered(string pushToken)
    {
        Debug.Log(string.Format("OnPushNotficationsRegistered: {0}", pushToken));
    }

    void OnPushNotificationRegisterFailed(string error)
    {
        Debug.Log(string.Format("OnPushNotificationRegisterFailed: {0}", error));
    }

    private void ConnectToTest()
    {
        Debug.LogWarning("Connecting to test server");
        IsTestServer = true;
        m_pCubed.Connect(m_connectionConfig_Test);
    }

    private void ConnectToProduction()
    {
        Debug.LogWarning("Connecting to production server");
        IsTestServer = false;
        m_pCubed.Connect(m_connectionConfig_Submission);
    }

    private void Update()
    {
        if (m_waitForReadyTimeout != null && m_waitForReadyTimeout.HasExpired())
        {
            m_waitForReadyTimeout = null;
            PersistentObjectComponent<OnlineState>.Instance.CheckGameOffline();
        }
    }

    private void OnReadyStateChanged(PCubedManager manager, bool isReady)
    {
        m_waitForReadyTimeout = null;

        if (isReady)
        {
            DoAutoLogin();
        }
        else
        {
            if(!SceneLoaderMemory.IsInBattle())
            {
                PopupHandler.ShowErrorMessage(ErrorType.LostPCubedConnection);
            }
            else
            {
                ErrorTypes.LogError(ErrorType.LostPCubedConnection);
            }

            SetPCubedErrorTrigger(true);

            LoggedIn = false;
            PersistentObjectComponent<OnlineState>.Instance.CheckGameOffline();
        }
    }

	public void SetPCubedErrorTrigger(bool setTrigger)
	{
		GameObject uiRoot = GameObject.FindGameObjectWithTag("UIRoot");
		if(uiRoot != null)
		{
			Animator pcubedAnimator = uiRoot.GetComponent<Animator>();
			if(pcubedAnimator != null)
			{
				if(setTrigger)
				{
					pcubedAnimator.SetTrigger("pcubed_error");
				}
				else
				{
					pcubedAnimator.ResetTrigger("pcubed_error");
				}
			}
		}
	}

	private void OnBadSession(PCubed.Request r)
    {
        m_currentMachine = null;
        LoggedIn = false;
        DoAutoLogin();
    }

    private void ShowErrorPopup(PCubed.Request r)
    {
        PopupHandler.ShowErrorMessage(r.Status.PCubedError);
    }

    private void ShowUserBanned(PCubed.Request r)
    {
        PersistentObjectComponent<OnlineState>.Instance.IsUserBanned = true;
        PopupHandler.ShowErrorMessage(ErrorType.UserBanned);
    }

    private void OnEnable()
    {
        DictionaryValue storedUser;
        if(MelriLor.Core.Storage.KeyValueStorage.TryGetKeyValue<DictionaryValue>(PCUBED_KEY, out storedUser))
        {
            m_storedUser = new PCubed.User((string)storedUser[PCUBED_DICT_TYPE], (string)storedUser[PCUBED_DICT_ID], (string)storedUser[PCUBED_DICT_TOKEN]);
        }
    }

    private void OnDisable()
    {
    }

    private void DoAutoLogin()
    {
        if(m_currentMachine == null && m_pCubed.IsReady && !LoggedIn)
        {
            m_currentMachine = PCubed.Tasks.UserLoginTaskMachineFactory.CreateAutoLogin();
            if (m_storedUser == null)
            {
                m_currentMachine.Begin(SaveStoredUser);
            }
            else
            {
                m_currentMachine.Begin(SaveStoredUser, new System.Collections.Generic.Dictionary<string, object> { { "user", m_storedUser } });
            }
        }
    }

    private void SaveStoredUser(PCubed.Tasks.ServerTaskMachine machine)
    {
        m_pCubed.AddService(new MatchingService());
        m_currentMachine = null;

        if (machine.TaskResult == PCubed.Tasks.ServerTaskMachine.Result.Success)
        {
            PCubed.User user;
            if (PCubed.Helpers.TryGetTypedValue(machine.MachineMetaData, "user", out user))
            {
                var dictionary = new System.Collections.Generic.Dictionary<string, MelriLor.Core.Storage.Value>(3);
                dictionary[PCUBED_DICT_TYPE] = user.PrimaryAuthService.Type;
                dictionary[PCUBED_DICT_TOKEN] = user.PrimaryAuthService.Token;
                dictionary[PCUBED_DICT_ID] = user.PrimaryAuthService.ID;

                MelriLor.Core.Storage.KeyValueStorage.SetDictionary(PCUBED_KEY, dictionary);
                m_storedUser = PCubed.CoreObjectManager.ServiceManager.GetService<PCubed.Services.UserService>().CurrentUser;

                PCubed.CoreObjectManager.ServiceManager.GetService<PCubed.Services.TimeService>().Synchronise();
                Profile.PlayerProfile.PCubed.PCubedID = m_storedUser.PCubedID;

                LoggedIn = true;

                // Send the login event
                PCubedLoggedIn();

                SetPCubedErrorTrigger(false);

                PersistentObjectComponent<SecurityScore>.Instance.UpdateSecurityScore();
            }
        }
        else
        {
            PersistentObjectComponent<OnlineState>.Instance.CheckGameOffline();
        }

        if (this.LoggedIn && !this.FacebookAuthenticated)
        {
            PersistentObjectComponent<InboxManager>.Instance.CreateLocalUserMessage(Inbox.GameMessageType.FacebookLogin, "FBLOGINMSG");
        }
    }

    public void PushPublicUserState(System.Action onPushCompleted = null)
    {
        MCTPublicUserState publicUserState = new MCTPublicUserState();
        publicUserState.SetValuesFromProfile();

        if (publicUserState == null || publicUserState.Validate(false) == false)
        {
            ErrorTypes.LogError(ErrorType.PublicUserStateInvalid);
            return;
        }

        if (LoggedIn)
        {
            PCubed.CoreObjectManager.ServiceManager.GetService<PCubed.Services.PublicUserStateService>().SetCurrentUserState(publicUserState.ToString(), success =>
                {
                    PublicUserStatePushed(success, onPushCompleted);
                });
        }
    }

    private void PublicUserStatePushed(bool success, System.Action onPushCompleted = null)
    {
        if (!success)
        {
            ErrorTypes.LogError(ErrorType.PublicUserStatePushFailure);
        }

        if (onPushCompleted != null)
        {
            onPushCompleted();
        }
    }

    public void ForceSavePrivateUserState()
    {
        if (LoggedIn && m_storedUser.IsAuthenticated && m_storedUser.IsAnonymous)
        {
            Debug.Log("[PCubed] Forcing cloud save on suspicious flagged user");
            Profile.PlayerProfile.SaveToPrivateUserState(m_userStateService);
            m_userStateService.Synchronise();
        }
    }

    public bool SynchronisePrivateUserState(bool forceLoadUserState = false)
    {
        m_forceLoadUserState = forceLoadUserState;

        //If NUF didnt complete, dont pull down cloud save
        if (Profile.PlayerProfile.NUF.NUFCompleted == false && m_forceLoadUserState == false)
        {
            InvokeSyncCompleteEvent(false);
            return false;
        }

        if (Profile.PlayerProfile.PCubed.ForceSaveUserState)
        {
            ForceSavePrivateUserState();
            InvokeSyncCompleteEvent(false);
            return false;
        }

        if (LoggedIn && m_storedUser.IsAuthenticated && m_storedUser.IsAnonymous == false)
        {
            //correctly set up and we are doing an auto login
            Debug.Log("Synchronizing Private User State");

            InputShield.EnableInputShield();
            PopupHandler.ShowLoadingPopup("ID_SYNC_PROFILE_HEADER");
            PCubed.Services.PrivateUserStateService privateUserStateService = PCubed.CoreObjectManager.ServiceManager.GetService<PCubed.Services.PrivateUserStateService>();

            if (m_forceLoadUserState)
            {
                privateUserStateService.Synchronise(PrivateStateResolved, true);
            }
            else
            {
                Profile.PlayerProfile.SaveToPrivateUserState(privateUserStateService);
                privateUserStateService.Synchronise(PrivateStateSynchronized, m_forceLoadUserState);
            }

            return true;
        }
        else
        {
            InvokeSyncCompleteEvent(false);
            return false;
        }
    }

    private void PrivateStateSynchronized(bool success, PCubed.Services.PrivateUserStateService.SyncState currentSyncState, System.Collections.Generic.Dictionary<string, object> localData, System.Collections.Generic.Dictionary<string, object> serverData)
    {
        if (success == false && currentSyncState == PCubed.Services.PrivateUserStateService.SyncState.Unknown)
        {
            HideSyncPopup();
            ErrorTypes.LogError(ErrorType.PrivateUserStateSyncFailure);
            InvokeSyncCompleteEvent(false);
            return;
        }

        switch (currentSyncState)
        {
            //A conflict was detected - alert the user with what was found
            case PCubed.Services.PrivateUserStateService.SyncState.ConflictedLocal:
            case PCubed.Services.PrivateUserStateService.SyncState.ConflictedServer:
                if (!Profile.PlayerProfile.ValidatePrivateUserState(serverData))
                {
                    Debug.Log("Private User State Invalid - pushing local to server");
                    PCubed.CoreObjectManager.ServiceManager.GetService<PCubed.Services.PrivateUserStateService>().Resolve(PCubed.Services.PrivateUserStateService.ResolveChoice.Client, null);
                    HideSyncPopup();
                    InvokeSyncCompleteEvent(false);
                }
                else
                {
                    Debug.Log("Private User State Conflicted - show popup");
                    System.DateTime date = Utilities.TimeFromEpoc((long)serverData["TS"]);
                    int serverHealth = (int)((long)serverData["HP"]);
                    int serverCurrency = (int)((long)serverData["PC"]);
                    int serverTokens = (int)((long)serverData["TK"]);
                    PopupHandler.HideLoadingPopup();
                    PopupHandler.ShowUserStateConflictPopup(date, serverHealth, serverCurrency, serverTokens);
                }
                break;

            //There is no data available (Client)
            case PCubed.Services.PrivateUserStateService.SyncState.LocalOnly:
                HideSyncPopup();
                ErrorTypes.LogError(ErrorType.PrivateUserStateSyncFailure);
                InvokeSyncCompleteEvent(false);
                break;

            case PCubed.Services.PrivateUserStateService.SyncState.UpToDate:
                Debug.Log("Private User State UpToDate");
                HideSyncPopup();
                InvokeSyncCompleteEvent(false);
                break;
        }
    }

    public void ResolvePrivateUserState(bool useLocal)
    {
        if (LoggedIn && m_storedUser.IsAuthenticated)
        {
            PCubed.Services.PrivateUserStateService privateUserStateService = PCubed.CoreObjectManager.ServiceManager.GetService<PCubed.Services.PrivateUserStateService>();
            if (useLocal)
            {
                privateUserStateService.Resolve(PCubed.Services.PrivateUserStateService.ResolveChoice.Client, null);
                HideConflictPopup();
                InvokeSyncCompleteEvent(false);
                PCubed.CoreObjectManager.ServiceManager.GetService<PCubed.Services.UserService>().ChangeCurrentUserAlias(Profile.PlayerProfile.PCubed.Alias);

            }
            else
            {
                privateUserStateService.Resolve(PCubed.Services.PrivateUserStateService.ResolveChoice.Server, PrivateStateResolved);
            }
        }
    }

    private void PrivateStateResolved(bool success, PCubed.Services.PrivateUserStateService.SyncState currentSyncState, System.Collections.Generic.Dictionary<string, object> localData, System.Collections.Generic.Dictionary<string, object> serverData)
    {
        if (success == false || currentSyncState != PCubed.Services.PrivateUserStateService.SyncState.UpToDate)
        {
            ErrorTypes.LogError(ErrorType.PrivateUserStateSyncFailure);

            if(m_forceLoadUserState)
            {
                ShowSyncError(ErrorType.PrivateUserStateSyncFailure);
            }
            else
            {
                HideConflictPopup();
            }

            InvokeSyncCompleteEvent(false);
            return;
        }

        if (!Profile.PlayerProfile.ValidatePrivateUserState(localData))
        {
            ErrorTypes.LogError(ErrorType.PrivateUserStateInvalid);

            if (m_forceLoadUserState)
            {
                ShowSyncError(ErrorType.PrivateUserStateInvalid);
            }
            else
            {
                HideConflictPopup();
            }
            
            InvokeSyncCompleteEvent(false);
            return;
        }

        Profile.PlayerProfile.LoadFromPrivateUserState(localData);
        PushPublicUserState();
        PersistentObjectComponent<OnlineState>.Instance.RefreshUserOnlineData();
        HideConflictPopup();
        InvokeSyncCompleteEvent(true);
    }

    private void ShowSyncError(ErrorType error)
    {
        m_forceLoadUserState = false;
        InputShield.DisableInputShield();
        PopupHandler.ShowErrorMessage(error);
    }

    private void HideSyncPopup()
    {
        PopupHandler.HideLoadingPopup();
        InputShield.DisableInputShield();
    }

    private void HideConflictPopup()
    {
        m_forceLoadUserState = false;
        PopupHandler.HideUserStateConflictPopup();
        HideSyncPopup();
    }

    void InvokeSyncCompleteEvent(bool conflictLoadedServer)
    {
        if(OnPrivateUserStateSynchronized != null)
        {
            OnPrivateUserStateSynchronized(conflictLoadedServer);
        }
    }

    public string GetAuthType()
    {
        if (null == m_storedUser)
        {
            return string.Empty;
        }
        return m_storedUser.PrimaryAuthService.Type;
    }

    public void SignInWithFacebook(System.Action<bool> onSignedIn = null)
    {
        var machine = PCubed.Tasks.UserLoginTaskMachineFactory.CreateSignInWith();
        machine.Begin(sm => { OnFacebookSigninCompleted(sm, onSignedIn); },
        new System.Collections.Generic.Dictionary<string, object> { { "service", "facebook" } });
    }

    private void OnFacebookSigninCompleted(PCubed.Tasks.ServerTaskMachine machine, System.Action<bool> onCompleted)
    {
        SaveStoredUser(machine);
        if (onCompleted != null)
        {
            onCompleted(machine.TaskResult == PCubed.Tasks.ServerTaskMachine.Result.Success);
        }
    }

    public void FireWhenLoggedIn(PCubedEvent func)
    {
        if (LoggedIn)
        {
            func();
        }
        else
        {
            PCubedEvent handlerFunc = null;
            handlerFunc = () =>
            {
                func();
                OnPCubedLoggedIn -= handlerFunc;
            };

            OnPCubedLoggedIn += handlerFunc;
        }
    }

    public void FireWhenPrivateStateSynchronized(System.Action<bool> func)
    {
        UserStateSyncEvent handlerFunc = null;
        handlerFunc = (bool conflictLoadedServer) =>
        {
            if (func != null)
            {
                func(conflictLoadedServer);
            }

            OnPrivateUserStateSynchronized -= handlerFunc;
        };

        OnPrivateUserStateSynchronized += handlerFunc;
    }

    [SerializeField]
    private PCubed.ConnectionConfig m_connectionConfig_Test;
    [SerializeField]
    private PCubed.ConnectionConfig m_connectionConfig_Submission;

    private PCubed.PCubedManager m_pCubed;
    private PCubed.Tasks.ServerTaskMachine m_currentMachine;
    private PCubed.User m_storedUser;
    private PCubed.Services.PrivateUserStateService m_userStateService;
    private bool m_forceLoadUserState;
    private Timeout m_waitForReadyTimeout;
}
