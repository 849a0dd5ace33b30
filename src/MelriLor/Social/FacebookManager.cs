/*
 * Drives the Facebook SDK through a state machine and a shared queue of FacebookRequest objects.
 * Public methods only add requests to m_activeRequests. Update runs the current state, which
 * starts, completes or removes those requests, then follows Next links until a state settles. The
 * usual path is pre-init, init if needed, not-logged-in until a Login request arrives, login, a
 * user data query, then the logged-in state where queued Graph, feed, app and permission requests
 * are begun. A bad-request error there triggers an ID-only token check; if it fails, the SDK is
 * logged out and the machine falls back to not-logged-in.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using MelriLor.Core;

namespace MelriLor.Social
{
	public class FacebookManager : MonoBehaviour
	{
		#region System Classes

		/// <summary>
		/// Each state holds its manager and sets Next to ask for a transition. Enter clears Next,
		/// so the same state object can be left and re-entered later.
		/// </summary>
		private abstract class StateBase
		{
			protected FacebookManager m_owner;
			
			public StateBase(FacebookManager owner)
			{
				m_owner = owner;
			}
			
			public StateBase Next { get; protected set; }
			
			public virtual void Enter() 
			{ 
				Next = null;
				
				if (m_owner.m_debugLogging) { MelriLor.Core.Log.Debug("FBStateMachine, Entering: "+this.GetType().ToString()); }
			}
			public virtual void Exit() { }
			
			public virtual void Update() 
			{
				// remove any requests that have completed, users should have got callbacks by now
				m_owner.m_activeRequests.RemoveAll(s_isDonePred);
			}
		}

		/// <summary>
		/// Waits for either an already initialised SDK or a queued Init or Login request before
		/// moving on.
		/// </summary>
		private class StatePreInit : StateBase
		{
			private static System.Predicate<FacebookRequest> s_findInitPred = (FacebookRequest fbr) => ((fbr.Type == FacebookRequest.RequestType.Init) || (fbr.Type == FacebookRequest.RequestType.Login));
			public StatePreInit(FacebookManager mgr) : base(mgr) { }
			
			public StateBase NextAlreadyInitialised { get; set; }
			public StateBase NextNotInitialised { get; set; }
			
			public override void Update()
			{
				base.Update();
				
				// This is checked first on every frame, so an SDK initialised elsewhere skips the
				// init state even with nothing queued. The Next == null test below keeps that
				// choice.
				if (FB.IsInitialized)
				{
					Next = NextAlreadyInitialised;
					FB.ActivateApp();
				}
				
				// get us to initialise if we're not already initialised
				if (m_owner.m_activeRequests.Exists(s_findInitPred) && (Next == null))
				{
					Next = NextNotInitialised;
				}
			}			
		}
		
		/// <summary>
		/// Stays idle until a Login request is queued; Init requests alone never move it on.
		/// </summary>
		private class StateInitialisedNotLoggedIn : StateBase
		{			
			private static System.Predicate<FacebookRequest> s_findLoginPred = (FacebookRequest fbr) => ((fbr.Type == FacebookRequest.RequestType.Login));
			public StateInitialisedNotLoggedIn(FacebookManager mgr) : base(mgr) { }
			
			public StateBase NextDoLogin { get; set; }
			
			public override void Update()
			{
				base.Update();
							
				// start logging in if a login has been requested
				if (m_owner.m_activeRequests.Exists(s_findLoginPred) && (Next == null))
				{
					Next = NextDoLogin;
				}
			}
		}


		/// <summary>
		/// Runs FB.Init on entry and leaves once OnInitComplete sets Next. Init requests are
		/// completed with a null result only on exit, after the next state is known.
		/// </summary>
		private class StateDoInit : StateBase
		{
			public StateDoInit(FacebookManager mgr) : base(mgr) { }
			
			public StateBase NextLoggedIn { get; set; }
			public StateBase NextNotLoggedIn { get; set; }
			
			public override void Enter()
			{
				base.Enter();
				
				// setup our Init callback
				FB.Init(OnInitComplete, m_owner.OnHideUnity);
			}

			public override void Exit()
			{
				base.Exit();
				
				// complete any init requests
				for (int i=0; i<m_owner.m_activeRequests.Count; i++)
				{
					FacebookRequest fb = m_owner.m_activeRequests[i];
					if (fb.Type == FacebookRequest.RequestType.Init)
					{
						fb.Complete(null);
					}
				}
			}
			
			/// <summary>
			/// The SDK calls this when init finishes. Setting Next is enough, because the
			/// transition and the exit work happen in the manager's next Update.
			/// </summary>
			private void OnInitComplete()
			{
				// when we're done, do some cleanup on request list and complete the request
				// callbacks should happen immediately if any requests are added after that
				FB.ActivateApp();
				
				// If the SDK restores a session at init, the machine goes straight to fetching
				// user data instead of waiting for a Login request.
				if (FB.IsLoggedIn)
				{
					Next = NextLoggedIn;
				}
				else
				{
					Next = NextNotLoggedIn;
				}
			}
		}
		
		/// <summary>
		/// Fetches /me either with name, picture and permissions, or with just the id for the token
		/// check. Success always goes to NextGotUserData. An SDK error goes to NextFailed, and the
		/// stored result is what waiting Login requests receive on exit.
		/// </summary>
		private class StateConnectGetUserData : StateBase
		{
			public StateConnectGetUserData(FacebookManager mgr) : base(mgr) { }
			public StateConnectGetUserData(FacebookManager mgr, bool doFullDataQuery) : this(mgr) { m_doFullQuery = doFullDataQuery; }
			
			private const string c_getCoreDataQuery = "/v2.0/me?fields=id,name,picture,permissions";
			private const string c_checkAuthDataQuery = "/v2.0/me?fields=id";
			
			public StateBase NextGotUserData { get; set; }
			public StateBase NextFailed { get; set; }
			
			private FBResult m_result = null;
			
			private bool m_doFullQuery = true;
			
			public override void Enter()
			{		
				base.Enter();
				
				// Cleared on each entry because the same state object is reused for later logins
				// and token checks.
				m_result = null;
				
				// start the data request
				FB.API(m_doFullQuery ? c_getCoreDataQuery : c_checkAuthDataQuery, HttpMethod.GET, OnReceivedUserData);
			}
			
			public override void Exit()
			{
				base.Exit();
				
				// complete any login requests, as this will be the last point that has an error result (if any)
				if (Next == NextFailed)
				{
					for (int i=0; i<m_owner.m_activeRequests.Count; i++)
					{
						// complete any login requests with our result
						FacebookRequest fb = m_owner.m_activeRequests[i];
						if (fb.Type == FacebookRequest.RequestType.Login)
						{
							fb.Complete(m_result);
						}
					}
				}				
			}
			
			private void OnReceivedUserData(FBResult result)
			{
				if (!string.IsNullOrEmpty(result.Error))
				{
					Next = NextFailed;
					m_result = result;
					// no retry for you
					return;
				}
				
				IDictionary<string, object> dict = JSON.Deserialise(result.Text) as IDictionary<string, object>;
				
				object name, fbid;
				
				// User data is stored only on a full query that returned an id. An ID-only check,
				// or a reply without an id, still counts as success.
				if (dict.TryGetValue("id", out fbid) && m_doFullQuery)
				{
					dict.TryGetValue("name", out name);
					List<string> grantedPermissions = null;
					List<string> declinedPermissions = null;
					object permissions;
					if (dict.TryGetValue("permissions", out permissions))
					{
						FacebookHelpers.ParsePermissions(permissions as IDictionary<string, object>, ref grantedPermissions, ref declinedPermissions);
					}
					// The "as string" cast below leaves UserPicture null when the value found is
					// not a string.
					object pictureUrl = FacebookHelpers.GetMemberFromSubTree(dict, "picture", "data", "url");
					
					m_owner.SetupUserData((string)fbid, (string)name, pictureUrl as string, grantedPermissions, declinedPermissions);
				}
				
				Next = NextGotUserData;
				m_result = result;
			}
		}
		
		/// <summary>
		/// Shows the SDK login with m_requiredPermissions. Success is judged afterwards by
		/// FB.IsLoggedIn, not by the result's error text.
		/// </summary>
		private class StateDoLogin : StateBase
		{
			private FBResult m_result = null;
			
			public StateDoLogin(FacebookManager mgr) : base(mgr) { }
			
			public StateBase NextLoggedIn { get; set; }
			public StateBase NextFailed { get; set; }

			public override void Enter()
			{
				base.Enter();
				
				FB.Login(m_owner.m_requiredPermissions, OnLoggedIn);
			}
			
			public override void Exit()
			{
				base.Exit();
				
				// login failed
				if (Next == NextFailed)
				{					
					for (int i=0; i<m_owner.m_activeRequests.Count; i++)
					{
						// complete any login requests with our result
						FacebookRequest fb = m_owner.m_activeRequests[i];
						if (fb.Type == FacebookRequest.RequestType.Login)
						{						
							fb.Complete(m_result);
						}
					}
					
					if (m_owner.LoginFailed != null)
					{
						m_owner.LoginFailed();
					}
				}
			}
			
			private void OnLoggedIn(FBResult result)
			{
				m_result = result;
				
				if (FB.IsLoggedIn)
				{
					Next = NextLoggedIn;
				}
				else
				{
					Next = NextFailed;
				}
			}
		}
		
		/// <summary>
		/// The steady state. On entry it completes waiting Login requests with null and raises
		/// LoggedIn. Each Update then begins any request not yet started and watches for errors.
		/// </summary>
		private class StateLoggedIn : StateBase
		{
			public StateLoggedIn(FacebookManager mgr) : base(mgr) { }
			
			public StateBase NextStateBadRequest { get; set; }
			
			public override void Enter()
			{
				base.Enter();
								
				for (int i=0; i<m_owner.m_activeRequests.Count; i++)
				{
					// complete any login requests with our result
					FacebookRequest fb = m_owner.m_activeRequests[i];
					if (fb.Type == FacebookRequest.RequestType.Login)
					{
						fb.Complete(null);
					}
				}

				
				
				// notify anyone interested
				if (m_owner.LoggedIn != null)
				{
					m_owner.LoggedIn();
				}
			}
			
			public override void Update()
			{
				// Starting requests here means anything queued while logging in, or during a token
				// check, runs once this state is reached.
				for (int i=0; i<m_owner.m_activeRequests.Count; i++)
				{
					if (m_owner.m_activeRequests[i].HasStarted == false)
					{
						// update any in the list that need starting
						m_owner.m_activeRequests[i].Begin();
					}
					
					// special error code trapping only in the logged in state
					if (m_owner.m_activeRequests[i].IsErrored)
					{
						// Only BadRequest changes state, sending the machine to the token check.
						// Forbidden, LoginInvalidated and Unknown are left to the caller's
						// callback.
						switch(m_owner.m_activeRequests[i].RequestError)
						{
						case FacebookRequestError.BadRequest: // move to try to relogin
							Next = NextStateBadRequest;
							break;
						default:
							break;
						}
					}
				}
				
				// This runs after the error scan so that completed, errored requests are inspected
				// before being removed. Calling it first would drop them unseen.
				base.Update();
			}
		}
		
		/// <summary>
		/// Fails every incomplete request and passes straight on to NextAfterError within the same
		/// Update loop, because Next is set during Enter. The auth-error variant also raises
		/// LoginInvalidated with the access token, read before FB.Logout is called.
		/// </summary>
		private class StateError : StateBase
		{
			private bool m_notifyAuthError = false;
			
			public StateError(FacebookManager mgr) : this(mgr, false) { }
			public StateError(FacebookManager mgr, bool notifyAuthError) : base(mgr) { m_notifyAuthError = notifyAuthError; }
			
			public StateBase NextAfterError { get; set; }
			
			public override void Enter()
			{
				base.Enter();
				
				if (m_notifyAuthError)
				{
					if (m_owner.LoginInvalidated != null)
					{
						m_owner.LoginInvalidated(FB.AccessToken);
					}
					// fb doesn't automatically clear itself when a login has errored, so do it here
					FB.Logout();
				}
				
				// fail any pending requests as they will error out too
				for (int i=0; i<m_owner.m_activeRequests.Count; i++)
				{
					if (m_owner.m_activeRequests[i].IsComplete == false)
					{
						// Complete applies its usual error mapping to this result. Requests that
						// are already complete are left untouched.
						m_owner.m_activeRequests[i].Complete(new FBResult(String.Empty, "1001"));
					}
				}
				
				Next = NextAfterError;
			}
		}
		#endregion
		
		// used for removing completed requests from the active list
		private static System.Predicate<FacebookRequest> s_isDonePred = (FacebookRequest fbr) => (fbr.IsComplete);
		
		/// <summary>
		/// When set, OnEnable queues an Init request, so the SDK initialises without a caller
		/// asking.
		/// </summary>
		[SerializeField]
		private bool m_initOnStart = false;
		[SerializeField]
		private bool m_debugLogging = false;
			
		private static FacebookManager s_instance = null;
		
		/// <summary>
		/// The scope string StateDoLogin passes to FB.Login.
		/// </summary>
		[SerializeField]
		private string m_requiredPermissions = String.Empty;
		
		/// <summary>
		/// SetPermissions replaces these lists rather than updating them. Callers of
		/// UserGrantedPermissions or UserDeclinedPermissions therefore hold the list that was
		/// current when they read it.
		/// </summary>
		private List<string> m_grantedPermissions = new List<string>();
		private List<string> m_declinedPermissions = new List<string>();
					
		
		#region state objects
		private StateBase m_currentState = null;
		
		private StatePreInit m_statePreInit = null;
		private StateDoInit m_stateDoInit = null;
		private StateInitialisedNotLoggedIn m_stateInitialised = null;
		private StateDoLogin m_stateDoLogin = null;
		private StateConnectGetUserData m_stateGetData = null;
		private StateLoggedIn m_stateLoggedIn = null;
		private StateError m_stateGenericError = null;
		/// <summary>
		/// A second StateConnectGetUserData and StateError pair, used to recheck a login after a
		/// bad request; OnEnable wires their transitions.
		/// </summary>
		private StateConnectGetUserData m_stateCheckToken = null;
		private StateError m_stateLoggedInAuthError = null;
		
		#endregion
		
		/// <summary>
		/// The shared queue that every state reads. Completed requests are removed in the next
		/// state Update.
		/// </summary>
		private List<FacebookRequest> m_activeRequests = new  List<FacebookRequest>();
		
		#region Events
		public event Action LoggedIn;
		public event Action LoginFailed;
		public event Action<string> LoginInvalidated;
		#endregion
		
		#region Public Properties
		public string UserFBID { get; private set; }
		public String UserName { get; private set; }
		public string UserPicture { get; private set; }
		
		// the perms that have been granted
		public List<string> UserGrantedPermissions { get { return m_grantedPermissions; } }
		// the perms that have been declined
		public List<string> UserDeclinedPermissions { get { return m_declinedPermissions; } }

		private List<FacebookFriend> m_friends = new List<FacebookFriend>();
		public List<FacebookFriend> Friends { get { return m_friends; } }
		#endregion
		
		#region Public Interface

		#region Public Properties

		/// <summary>
		/// Finds a scene instance, or creates one on a new GameObject, and keeps it across scene
		/// loads. The lookup runs again only while s_instance is null.
		/// </summary>
		public static FacebookManager Instance
		{
			get 
			{
				if (s_instance == null)
				{
					s_instance = FindObjectOfType<FacebookManager>();
					if (s_instance == null)
					{
						GameObject go = new GameObject("Facebook Manager");
						s_instance = go.AddComponent<FacebookManager>();
					}
					DontDestroyOnLoad(s_instance.gameObject);
				}
				return s_instance;
			}
		}

		/// <summary>
		/// The token-check state counts as logged in, so requests can still be queued while a bad
		/// request is being checked. They start once StateLoggedIn is re-entered.
		/// </summary>
		public bool IsLoggedIn { get { return ((m_currentState == m_stateLoggedIn) || (m_currentState == m_stateCheckToken)); } }
		#endregion
		
		#region Unity Overrides
		
		/// <summary>
		/// States are built only once, guarded by m_statePreInit. Disabling and re-enabling the
		/// component therefore keeps the current state and the queued requests.
		/// </summary>
		public void OnEnable()
		{
			// create our internal states "manually", so we don't need any unnecessary GameObjects etc (and BAD prefab references)
			if (m_statePreInit == null)
			{
				m_statePreInit = new StatePreInit(this);
				m_stateDoInit = new StateDoInit(this);
				m_stateInitialised = new StateInitialisedNotLoggedIn(this);
				m_stateDoLogin = new StateDoLogin(this);
				m_stateGetData = new StateConnectGetUserData(this);
				m_stateLoggedIn = new StateLoggedIn(this);
				m_stateGenericError = new StateError(this);				
				
				// create an alternate set of states for the recheck on a dodgy login state
				m_stateCheckToken = new StateConnectGetUserData(this, false);
				m_stateLoggedInAuthError = new StateError(this, true);

				// set up the transitions
				m_statePreInit.NextAlreadyInitialised = m_stateInitialised;
				m_statePreInit.NextNotInitialised = m_stateDoInit;
				
				m_stateDoInit.NextLoggedIn = m_stateGetData;
				m_stateDoInit.NextNotLoggedIn = m_stateInitialised;
				
				m_stateInitialised.NextDoLogin = m_stateDoLogin;

				m_stateDoLogin.NextLoggedIn = m_stateGetData;
				m_stateDoLogin.NextFailed = m_stateGenericError;

				m_stateGetData.NextGotUserData = m_stateLoggedIn;
				m_stateGetData.NextFailed = m_stateGenericError;
								
				// setup the error states
				m_stateGenericError.NextAfterError = m_stateInitialised;

				// hook for change in state of error
				m_stateLoggedIn.NextStateBadRequest = m_stateCheckToken;
				
				// A passed check returns to StateLoggedIn. A failed one goes to the auth-error
				// state, which logs out and returns to not-logged-in.
				m_stateCheckToken.NextGotUserData = m_stateLoggedIn;
				m_stateCheckToken.NextFailed = m_stateLoggedInAuthError;
				
				m_stateLoggedInAuthError.NextAfterError = m_stateInitialised;
				
				// set the initial state
				m_currentState = m_statePreInit;
				// Entered here directly, because Update only calls Enter on transitions.
				m_currentState.Enter();
			}
			
			// This runs on every enable, but it only queues Init while the machine is still in
			// pre-init.
			if (m_initOnStart && (m_currentState == m_statePreInit))
			{
				Initialise();
			}
		}
		
		/// <summary>
		/// SDK callbacks set Next between frames, and the transition is applied here. The loop
		/// chains through states whose Enter sets Next at once; for example, StateError passes to
		/// StateInitialisedNotLoggedIn within one frame.
		/// </summary>
		public void Update()
		{
			// update only if no state change is pending
			if (m_currentState.Next == null)
			{
				m_currentState.Update();
			}
			
			// keep switching until we can't change state any more
			while (m_currentState.Next != null)
			{
				m_currentState.Exit();
				m_currentState = m_currentState.Next;
				m_currentState.Enter();
			}
		}
		#endregion
		
		/// <summary>
		/// When the SDK is already initialised, the callback fires immediately. An Init request is
		/// queued in either case.
		/// </summary>
		public void Initialise(Action<FacebookRequest> onCompleteCallback = null)
		{
			if (FB.IsInitialized && (onCompleteCallback != null))
			{
				onCompleteCallback(null);
			}
			
			m_activeRequests.Add(new FacebookRequest(FacebookRequest.RequestType.Init, onCompleteCallback));
		}
		
		/// <summary>
		/// If already logged in, the callback fires at once. A Login request is still queued, and
		/// that is what moves the machine out of the not-logged-in state.
		/// </summary>
		public void Login(Action<FacebookRequest> onCompleteCallback = null)
		{
			if (IsLoggedIn && (onCompleteCallback != null))
			{
				onCompleteCallback(null);
			}
			
			m_activeRequests.Add(new FacebookRequest(FacebookRequest.RequestType.Login, onCompleteCallback));
		}
		
		/// <summary>
		/// Returns false without queuing when not logged in. When the request completes, the friend
		/// list is rebuilt before the caller's callback runs.
		/// </summary>
		public bool RequestFriends(Action<FacebookRequest> onCompleteCallback = null)
		{
			if (IsLoggedIn == false)
			{
				return false;
			}
			Dictionary<string, string> extraFields = new Dictionary<string, string>();
			extraFields["fields"] = "id,name,picture";
			m_activeRequests.Add(new FacebookAPIRequest("/me/friends", HttpMethod.GET, extraFields, (fbr) => OnFriendDataReturned(fbr, onCompleteCallback)));
			
			return true;
		}
		
		/// <summary>
		/// Only permissions not already granted are requested. For example, with "email" granted,
		/// ["email", "user_friends", "publish_actions"] becomes "user_friends,publish_actions". The
		/// request is queued even if that string ends up empty.
		/// </summary>
		public bool RequestPermissions(List<string> permissions, Action<FacebookRequest> onCompleteCallback = null)
		{
			if (IsLoggedIn == false) 
			{
				return false;
			}
			
			string expandedPerms = String.Empty;
			for (int i=0; i<permissions.Count; i++)
			{
				if (!m_grantedPermissions.Contains(permissions[i]))
				{
					if (!string.IsNullOrEmpty(expandedPerms))
					{
						expandedPerms += ",";
					}
					expandedPerms += permissions[i];
				}
			}
			
			m_activeRequests.Add(new FacebookPermissionsRequest(expandedPerms, (fbr) => OnPermissionsFinished(fbr, onCompleteCallback)));
			
			return true;
		}
		

		public bool Feed(FacebookFeedConfig config, Action<FacebookRequest> onCompleteCallback = null)
		{
			if (IsLoggedIn == false)
			{
				return false;
			}
			
			m_activeRequests.Add(new FacebookFeedRequest(config, onCompleteCallback));
			
			return true;
		}

		/// <summary>
		/// The two API overloads differ only in the payload type. FacebookAPIRequest adds the
		/// version prefix to the endpoint.
		/// </summary>
		public bool API(string endpoint, HttpMethod httpMethod, Dictionary<string, string> formData, Action<FacebookRequest> onCompleteCallback = null)
		{
			if (IsLoggedIn == false)
			{
				return false;
			}
			
			m_activeRequests.Add(new FacebookAPIRequest(endpoint, httpMethod, formData, onCompleteCallback));
			
			return true;
		}

		public bool API(string endpoint, HttpMethod httpMethod, WWWForm formData, Action<FacebookRequest> onCompleteCallback = null)
		{
			if (IsLoggedIn == false)
			{
				return false;
			}
			
			m_activeRequests.Add(new FacebookAPIRequest(endpoint, httpMethod, formData, onCompleteCallback));
			
			return true;
		}

		/// <summary>
		/// Rejected without queuing when logged out, when Message is over 60 characters, or when
		/// Data is over 255.
		/// </summary>
		public bool AppRequest(FacebookAppRequestConfig config, Action<FacebookRequest> onCompleteCallback = null)
		{
			if ((IsLoggedIn == false)
				|| (config.Message.Length > 60)
				|| (config.Data.Length > 255))
			{
				return false;
			}
			
			m_activeRequests.Add(new FacebookAppRequest(config, onCompleteCallback));
			
			return true;
		}

		/// <summary>
		/// The capture runs in a coroutine and the upload is queued through API. The return value
		/// reflects only the login check at the time of this call.
		/// </summary>
		public bool TakeScreenShotAndSendToFacebook(string imageName, string message, Action<FacebookRequest> onCompleteCallback = null)
		{
			if (IsLoggedIn == false)
			{
				return false;
			}
			
			StartCoroutine(TakeScreenshot(imageName, message, onCompleteCallback));
						
			return true;
		}
		#endregion

		
		#region Private API
		
		/// <summary>
		/// Rebuilds m_friends only when the reply holds a data list. Entries for which
		/// FacebookFriend.CreateFromDictionary returns null are skipped, and on an error the old
		/// list is kept. The caller's callback runs in every case.
		/// </summary>
		private void OnFriendDataReturned(FacebookRequest request, Action<FacebookRequest> onCompleteCallback)
		{
			if ((request.Result != null) 
				&& (string.IsNullOrEmpty(request.Result.Error)))
			{
				IDictionary<string, object> dict = JSON.Deserialise(request.Result.Text) as IDictionary<string, object>;
				
				IList<object> data;
				object dataObj;
				if (dict.TryGetValue("data", out dataObj)
					&& (dataObj is IList<object>))
				{
					data = dataObj as IList<object>;

					m_friends.Clear();
					
					for (int i=0; i < data.Count; i++)
					{
						FacebookFriend friend = FacebookFriend.CreateFromDictionary(data[i] as IDictionary<string, object>);
						
						if (friend != null)
						{
							m_friends.Add(friend);
						}
					}
				}
			}
			
			if (onCompleteCallback != null)
			{
				onCompleteCallback(request);
			}
		}
		
		/// <summary>
		/// On a reply without an error, the permission lists are replaced only if ParsePermissions
		/// reports success. The caller's callback always runs.
		/// </summary>
		private void OnPermissionsFinished(FacebookRequest request, Action<FacebookRequest> onCompleteCallback)
		{
			if (string.IsNullOrEmpty(request.Result.Error))
			{
				IDictionary<string, object> dict = JSON.Deserialise(request.Result.Text) as IDictionary<string, object>;
				
				if (dict != null)
				{
					List<string> grantedPermissions = null;
					List<string> declinedPermissions = null;
					if (FacebookHelpers.ParsePermissions(dict, ref grantedPermissions, ref declinedPermissions))
					{
						SetPermissions(grantedPermissions, declinedPermissions);
					}
				}
			}
			
			if (onCompleteCallback != null)
			{
				onCompleteCallback(request);
			}
		}
		
		private void SetupUserData(string id, string userName, string pictureURL, List<string> permissionsGranted, List<string> permissionsDeclined)
		{
			UserFBID = id;
			UserName = userName;
			UserPicture = pictureURL;

			SetPermissions(permissionsGranted, permissionsDeclined);

		}
		
		private void SetPermissions(List<string> permissionsGranted, List<string> permissionsDeclined)
		{
			m_grantedPermissions = permissionsGranted;
			m_declinedPermissions = permissionsDeclined;
		}
		
		#endregion

		#region Textures and Images
		/// <summary>
		/// Waits for the end of the frame so rendering has finished before ReadPixels copies the
		/// whole screen into an RGB24 texture. The texture is PNG-encoded and posted to /me/photos
		/// as the "image" field, with a "message" field alongside.
		/// </summary>
		IEnumerator TakeScreenshot(string imageName, string message, Action<FacebookRequest> onCompleteCallback)
		{
			yield return new WaitForEndOfFrame();
			int width = Screen.width;
			int height = Screen.height;
			Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
			tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			tex.Apply();
			byte[] screenshot = tex.EncodeToPNG();
			
        	WWWForm wwwForm = new WWWForm();
        	wwwForm.AddBinaryData("image", screenshot, imageName);
			wwwForm.AddField("message", message); 
		    
			API("/me/photos", HttpMethod.POST, wwwForm, onCompleteCallback);
		}
		#endregion

		#region Unity Hooks
		/// <summary>
		/// Passed to FB.Init as its visibility callback; its body is empty.
		/// </summary>
		private void OnHideUnity(bool hiding)
		{
		}
		#endregion
	}
}
