// Stand-in for the MelriLor.PCubed connection (SDK not present): PCubedManager, ConnectionConfig, CoreObjectManager, services and the request queue, answered by the in-process LocalServer.
using System;
using System.Collections.Generic;
using System.Linq;
using MelriLor.PCubed.Services;
using UnityEngine;

namespace MelriLor.PCubed
{
    /// <summary>
    /// Where the client connects: the local server stand-in's folders (no host or address).
    /// </summary>
    [Serializable]
    public class ConnectionConfig
    {
        /// <summary>Whether the server answers; false simulates a server that is away (stand-in only).</summary>
        public bool ServerAvailable = true;

        /// <summary>Folder under Application.persistentDataPath holding the server's state.</summary>
        public string ServerDataFolder = "pcubed-server";

        /// <summary>Folder of the server's settings.json and Resources/, relative to the program's folder unless rooted.</summary>
        public string ServerFilesFolder = "PCubed/Server";

        /// <summary>Version of the app, checked against the server's MinAppVersion.</summary>
        public int AppVersion = 1;
    }

    /// <summary>Called when the connection becomes ready or is lost.</summary>
    public delegate void ReadyStateChangedHandler(PCubedManager manager, bool isReady);

    /// <summary>
    /// Finds the client's services.
    /// </summary>
    public interface IOnlineServiceManager
    {
        /// <summary>The service of type T, or null.</summary>
        T GetService<T>();
    }

    /// <summary>
    /// Base of a client service; a game may add its own.
    /// </summary>
    public abstract class OnlineService
    {
        /// <summary>Sends the service's requests.</summary>
        protected IRequestManager m_requestManager;

        /// <summary>The other services.</summary>
        protected IOnlineServiceManager m_serviceManager;

        /// <summary>Called once when the service is added.</summary>
        public virtual void Start(IRequestManager requestManager, IOnlineServiceManager serviceManager)
        {
            m_requestManager = requestManager;
            m_serviceManager = serviceManager;
        }

        /// <summary>Sends a request for the signed-in user.</summary>
        internal Request Send(string path, Dictionary<string, object> arguments, RequestCompleteCallback callback)
        {
            UserService users = m_serviceManager.GetService<UserService>();
            Request request = new Request(path, users == null ? null : users.CurrentUser);
            if (arguments != null)
            {
                foreach (KeyValuePair<string, object> argument in arguments)
                {
                    request.SetArgument(argument.Key, argument.Value);
                }
            }
            request.SetCompleteCallback(callback);
            m_requestManager.SendRequest(request);
            return request;
        }
    }

    /// <summary>
    /// The request queue: requests are answered by the local server on a later frame (pumped by PCubedManager).
    /// </summary>
    public class ServerConnection : IRequestManager
    {
        private readonly List<Request> m_pending = new List<Request>();
        private readonly Dictionary<Error, List<RequestErrorHandlerCallback>> m_errorHandlers = new Dictionary<Error, List<RequestErrorHandlerCallback>>();
        private long m_tick;
        private LocalServer m_server;

        /// <summary>The Accept-Language header sent with requests.</summary>
        public string LanguageHeader { get; private set; }


        /// <summary>Sets the Accept-Language header.</summary>
        public void SetLanguageAcceptHeader(string header)
        {
            LanguageHeader = header;
        }

        /// <summary>Queues a request.</summary>
        public void SendRequest(Request request)
        {
            request.SentTick = m_tick;
            m_pending.Add(request);
        }

        internal void Open(ConnectionConfig config)
        {
            m_server = new LocalServer(config);
        }

        internal void AddErrorHandler(Error error, RequestErrorHandlerCallback handler)
        {
            if (!m_errorHandlers.ContainsKey(error))
            {
                m_errorHandlers[error] = new List<RequestErrorHandlerCallback>();
            }
            m_errorHandlers[error].Add(handler);
        }

        /// <summary>Answers the requests sent before this frame.</summary>
        internal void Pump(bool ready)
        {
            List<Request> due = m_pending.Where(r => r.SentTick < m_tick).ToList();
            m_tick++;
            foreach (Request request in due)
            {
                m_pending.Remove(request);
                Dictionary<string, object> reply = null;
                Error error = ready ? m_server.Handle(request, out reply) : Error.ServiceUnavailable;
                request.Complete(error, reply);
                if (error == Error.OldAppVersion)
                {
                    AppIntegration.ForceUpgradeHandler handler = UnityEngine.Object.FindObjectOfType<AppIntegration.ForceUpgradeHandler>();
                    if (handler != null)
                    {
                        handler.Show();
                    }
                }
                List<RequestErrorHandlerCallback> handlers;
                // A rejected stored token is handled by the login task itself.
                bool ownError = request.Path.StartsWith("/user/login_") && error == Error.InvalidSession;
                if (error != Error.None && !ownError && m_errorHandlers.TryGetValue(error, out handlers))
                {
                    foreach (RequestErrorHandlerCallback handler in handlers.ToList())
                    {
                        handler(request);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds the client's services.
    /// </summary>
    internal class ServiceManager : IOnlineServiceManager
    {
        private readonly List<OnlineService> m_services = new List<OnlineService>();
        private readonly ServerConnection m_connection;

        internal ServiceManager(ServerConnection connection)
        {
            m_connection = connection;
            AddService(new UserService());
            AddService(new TimeService());
            AddService(new PublicUserStateService());
            AddService(new PrivateUserStateService());
            AddService(new LeaderboardService());
            AddService(new MessagingService());
            AddService(new RemoteConfigService());
            AddService(new RewardService());
        }

        public T GetService<T>()
        {
            foreach (OnlineService service in m_services)
            {
                if (service is T)
                {
                    return (T)(object)service;
                }
            }
            return default(T);
        }

        /// <summary>Adds a service, replacing one of the same type.</summary>
        internal void AddService(OnlineService service)
        {
            m_services.RemoveAll(s => s.GetType() == service.GetType());
            m_services.Add(service);
            service.Start(m_connection, this);
        }
    }

    /// <summary>
    /// Global access to the client's services and connection.
    /// </summary>
    public static class CoreObjectManager
    {
        private static ServerConnection s_connection;
        private static ServiceManager s_services;

        static CoreObjectManager()
        {
            Reset();
        }

        /// <summary>The services.</summary>
        public static IOnlineServiceManager ServiceManager
        {
            get { return s_services; }
        }

        /// <summary>The request queue.</summary>
        public static ServerConnection ServerConnection
        {
            get { return s_connection; }
        }

        internal static void AddService(OnlineService service)
        {
            s_services.AddService(service);
        }

        /// <summary>Starts over with fresh services and connection (stand-in only, for tests).</summary>
        public static void Reset()
        {
            s_connection = new ServerConnection();
            s_services = new ServiceManager(s_connection);
        }
    }

    /// <summary>
    /// The component that connects to the server and pumps its requests each frame.
    /// </summary>
    public class PCubedManager : MonoBehaviour, IRequestErrorHandler
    {
        private bool m_connected;

        /// <summary>Raised when the connection becomes ready or is lost.</summary>
        public event ReadyStateChangedHandler ReadyStateChanged;

        /// <summary>Whether the server is reachable.</summary>
        public bool IsReady { get; private set; }

        /// <summary>The config given to Connect (stand-in only: set ServerAvailable on it to simulate an outage).</summary>
        public ConnectionConfig Config { get; private set; }

        /// <summary>Opens the connection; ReadyStateChanged follows on a later frame if the server is there.</summary>
        public void Connect(ConnectionConfig config)
        {
            Config = config ?? new ConnectionConfig();
            CoreObjectManager.ServerConnection.Open(Config);
            m_connected = true;
        }

        /// <summary>Adds (or replaces) a service.</summary>
        public void AddService(OnlineService service)
        {
            CoreObjectManager.AddService(service);
        }

        /// <summary>The service of type T, or null.</summary>
        public T GetService<T>()
        {
            return CoreObjectManager.ServiceManager.GetService<T>();
        }

        void IRequestErrorHandler.AddErrorHandler(Error error, RequestErrorHandlerCallback handler)
        {
            CoreObjectManager.ServerConnection.AddErrorHandler(error, handler);
        }

        private void Update()
        {
            if (!m_connected)
            {
                return;
            }
            if (Config.ServerAvailable != IsReady)
            {
                IsReady = Config.ServerAvailable;
                if (ReadyStateChanged != null)
                {
                    ReadyStateChanged(this, IsReady);
                }
            }
            CoreObjectManager.ServerConnection.Pump(IsReady);
        }
    }
}
