// Stand-in for the MelriLor.PCubed client core (SDK not present): errors, requests, users and tree helpers over the local server stand-in.
using System;
using System.Collections.Generic;

namespace MelriLor.PCubed
{
    /// <summary>
    /// Result code of a server request; None and Success are the same "no error" value.
    /// </summary>
    public enum Error
    {
        None = 0,
        Success = 0,
        Unknown = 1,
        ServiceUnavailable = 2,
        InternalError = 3,
        ExpiredSession = 4,
        InvalidSession = 5,
        OldAppVersion = 6,
        HTTPUnhandled = 7,
        UserBanned = 8,
        InvalidFacebookToken = 9,
        InvalidGoogleToken = 10,
        InvalidRequest = 11
    }

    /// <summary>
    /// Second spelling of "no error".
    /// </summary>
    public static class PCubedError
    {
        /// <summary>No error.</summary>
        public const Error NoError = Error.None;
    }

    /// <summary>
    /// Third spelling of "no error".
    /// </summary>
    public static class ErrorCodes
    {
        /// <summary>Error constants.</summary>
        public static class PCubedError
        {
            /// <summary>No error.</summary>
            public const Error PCubedError_OK = Error.None;
        }
    }

    /// <summary>
    /// Outcome of a finished request.
    /// </summary>
    public class RequestStatus
    {
        /// <summary>Creates a status.</summary>
        public RequestStatus(Error error)
        {
            PCubedError = error;
        }

        /// <summary>The request's error code.</summary>
        public Error PCubedError { get; private set; }
    }

    /// <summary>Called when a request has finished.</summary>
    public delegate void RequestCompleteCallback(Request request);

    /// <summary>Called for a request that finished with a registered error.</summary>
    public delegate void RequestErrorHandlerCallback(Request request);

    /// <summary>
    /// Sends requests to the server.
    /// </summary>
    public interface IRequestManager
    {
        /// <summary>Queues the request; it completes on a later frame.</summary>
        void SendRequest(Request request);
    }

    /// <summary>
    /// Registers handlers run when a request fails with a given error.
    /// </summary>
    public interface IRequestErrorHandler
    {
        /// <summary>Adds a handler for the error.</summary>
        void AddErrorHandler(Error error, RequestErrorHandlerCallback handler);
    }

    /// <summary>
    /// One call to a server endpoint, answered with a tree of dictionaries, lists, longs and strings.
    /// </summary>
    public class Request
    {
        private RequestCompleteCallback m_callback;

        /// <summary>Creates a request for the endpoint, on behalf of the user (null before the first sign-in).</summary>
        public Request(string path, User user)
        {
            Path = path;
            User = user;
            Arguments = new Dictionary<string, object>();
            Status = new RequestStatus(Error.Unknown);
            ResponseData = new Dictionary<string, object>();
        }

        /// <summary>The endpoint.</summary>
        public string Path { get; private set; }

        /// <summary>The user whose session the request uses.</summary>
        public User User { get; private set; }

        /// <summary>Arguments sent.</summary>
        public Dictionary<string, object> Arguments { get; private set; }

        /// <summary>Whether the answer has arrived.</summary>
        public bool IsDone { get; private set; }

        /// <summary>Whether the answer arrived without error.</summary>
        public bool IsSuccessful
        {
            get { return IsDone && Status.PCubedError == Error.None; }
        }

        /// <summary>The outcome (Unknown until done).</summary>
        public RequestStatus Status { get; private set; }

        /// <summary>The answer's data tree.</summary>
        public IDictionary<string, object> ResponseData { get; private set; }

        internal long SentTick { get; set; }

        /// <summary>Sets one argument.</summary>
        public void SetArgument(string name, object value)
        {
            Arguments[name] = value;
        }

        /// <summary>Sets the callback run when the answer arrives.</summary>
        public void SetCompleteCallback(RequestCompleteCallback callback)
        {
            m_callback = callback;
        }

        internal void Complete(Error error, Dictionary<string, object> data)
        {
            IsDone = true;
            Status = new RequestStatus(error);
            ResponseData = data ?? new Dictionary<string, object>();
            if (m_callback != null)
            {
                m_callback(this);
            }
        }
    }

    /// <summary>
    /// A call that finishes later; polled through IsComplete.
    /// </summary>
    public class AsyncPCubedOperation<T>
    {
        /// <summary>Whether it has finished.</summary>
        public bool IsComplete { get; private set; }

        /// <summary>Whether it finished without error.</summary>
        public bool IsSuccessful { get; private set; }

        /// <summary>Its result.</summary>
        public T Result { get; private set; }

        internal void Complete(bool success, T result)
        {
            IsComplete = true;
            IsSuccessful = success;
            Result = result;
        }
    }

    /// <summary>
    /// One way a user signs in: type ("anonymous" or "facebook"), id and token.
    /// </summary>
    public class AuthService
    {
        /// <summary>Creates an auth entry.</summary>
        public AuthService(string type, string id, string token)
        {
            Type = type;
            ID = id;
            Token = token;
        }

        /// <summary>"anonymous" or "facebook".</summary>
        public string Type { get; private set; }

        /// <summary>Device id or Facebook user id.</summary>
        public string ID { get; private set; }

        /// <summary>Session token issued by the server.</summary>
        public string Token { get; private set; }
    }

    /// <summary>
    /// A server user: the signed-in player or a friend.
    /// </summary>
    public class User
    {
        /// <summary>Creates a user from a stored sign-in (not yet authenticated).</summary>
        public User(string authType, string authID, string authToken)
        {
            PrimaryAuthService = new AuthService(authType, authID, authToken);
            Name = string.Empty;
            Alias = string.Empty;
        }

        /// <summary>The sign-in the user uses.</summary>
        public AuthService PrimaryAuthService { get; internal set; }

        /// <summary>Server user id.</summary>
        public long PCubedID { get; internal set; }

        /// <summary>Display name (Facebook name, else the alias).</summary>
        public string Name { get; internal set; }

        /// <summary>The alias the server accepted.</summary>
        public string Alias { get; internal set; }

        /// <summary>Whether the user holds a session accepted by the server.</summary>
        public bool IsAuthenticated { get; internal set; }

        /// <summary>Whether the user signs in with the device only.</summary>
        public bool IsAnonymous
        {
            get { return PrimaryAuthService.Type == "anonymous"; }
        }

        internal static User FromTree(IDictionary<string, object> tree, bool authenticated)
        {
            string token;
            Helpers.TryGetTypedValue(tree, "token", string.Empty, out token);
            User user = new User((string)tree["auth_type"], (string)tree["auth_id"], token);
            user.PCubedID = (long)tree["user_id"];
            user.Alias = (string)tree["alias"];
            user.Name = (string)tree["name"];
            user.IsAuthenticated = authenticated;
            return user;
        }
    }

    /// <summary>
    /// Reading values from the server's data trees.
    /// </summary>
    public static class Helpers
    {
        /// <summary>Reads tree[key] as T (numbers convert between numeric types); false for a null tree, a missing key or another type.</summary>
        public static bool TryGetTypedValue<T>(this IDictionary<string, object> tree, string key, out T value)
        {
            value = default(T);
            object raw;
            if (tree == null || !tree.TryGetValue(key, out raw))
            {
                return false;
            }
            if (raw is T)
            {
                value = (T)raw;
                return true;
            }
            if (raw != null && IsNumber(raw.GetType()) && IsNumber(typeof(T)))
            {
                value = (T)Convert.ChangeType(raw, typeof(T));
                return true;
            }
            return false;
        }

        /// <summary>As TryGetTypedValue, giving defaultValue when it fails.</summary>
        public static bool TryGetTypedValue<T>(this IDictionary<string, object> tree, string key, T defaultValue, out T value)
        {
            if (TryGetTypedValue(tree, key, out value))
            {
                return true;
            }
            value = defaultValue;
            return false;
        }

        /// <summary>Epoch seconds to a UTC DateTime.</summary>
        public static DateTime EpochTimeToUTCTime(long epochTime)
        {
            return DateTimeOffset.FromUnixTimeSeconds(epochTime).UtcDateTime;
        }

        private static bool IsNumber(Type type)
        {
            return type == typeof(long) || type == typeof(int) || type == typeof(short) || type == typeof(byte)
                || type == typeof(ulong) || type == typeof(uint) || type == typeof(double) || type == typeof(float);
        }
    }
}
