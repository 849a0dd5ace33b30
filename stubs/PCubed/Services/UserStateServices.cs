// Stand-in for MelriLor.PCubed.Services.PublicUserStateService and PrivateUserStateService (SDK not present): the public state string and the versioned cloud save on the local server stand-in.
using System;
using System.Collections.Generic;

namespace MelriLor.PCubed.Services
{
    /// <summary>
    /// The state other players see (sent back to them in match rows and leaderboards).
    /// </summary>
    public class PublicUserStateService : OnlineService
    {
        /// <summary>Stores the signed-in user's public state.</summary>
        public void SetCurrentUserState(string state, Action<bool> callback)
        {
            Send("/public_state/set", new Dictionary<string, object> { { "state", state } }, r =>
            {
                if (callback != null)
                {
                    callback(r.IsSuccessful);
                }
            });
        }
    }

    /// <summary>
    /// The cloud save: a local copy synchronised with the server's versioned copy.
    /// </summary>
    public class PrivateUserStateService : OnlineService
    {
        /// <summary>Outcome of a synchronisation.</summary>
        public enum SyncState
        {
            Unknown,
            UpToDate,
            LocalOnly,
            ConflictedLocal,
            ConflictedServer
        }

        /// <summary>Which copy wins a conflict.</summary>
        public enum ResolveChoice
        {
            Client,
            Server
        }

        /// <summary>Called when a synchronisation or resolution has been answered.</summary>
        public delegate void SyncCallback(bool success, SyncState state, Dictionary<string, object> localData, Dictionary<string, object> serverData);

        private Dictionary<string, object> m_local = new Dictionary<string, object>();
        private string m_lastSynced;

        /// <summary>Sets one value of the local copy.</summary>
        public void SetUserStateData(string key, object data)
        {
            m_local[key] = data;
        }

        /// <summary>Pushes the local copy to the server.</summary>
        public void Synchronise()
        {
            Push(null);
        }

        /// <summary>
        /// Compares with the server: pushes when the server has not changed since the last sync, reports a conflict when it has,
        /// and with forceLoad replaces the local copy with the server's.
        /// </summary>
        public void Synchronise(SyncCallback callback, bool forceLoad)
        {
            Fetch((ok, revision, server) =>
            {
                if (!ok)
                {
                    Report(callback, false, SyncState.Unknown, server);
                }
                else if (forceLoad)
                {
                    Load(callback, revision, server);
                }
                else if (server == null || revision == ClientFile.GetRevision(UserID))
                {
                    Push(callback);
                }
                else if (TreeJson.Write(m_local) == TreeJson.Write(server))
                {
                    Remember(revision);
                    Report(callback, true, SyncState.UpToDate, server);
                }
                else
                {
                    bool localChanged = m_lastSynced != TreeJson.Write(m_local);
                    Report(callback, true, localChanged ? SyncState.ConflictedLocal : SyncState.ConflictedServer, server);
                }
            });
        }

        /// <summary>Settles a conflict: Client pushes the local copy over the server's, Server replaces the local copy.</summary>
        public void Resolve(ResolveChoice choice, SyncCallback callback)
        {
            if (choice == ResolveChoice.Client)
            {
                Push(callback);
                return;
            }
            Fetch((ok, revision, server) =>
            {
                if (ok)
                {
                    Load(callback, revision, server);
                }
                else
                {
                    Report(callback, false, SyncState.Unknown, server);
                }
            });
        }

        private long UserID
        {
            get { return m_serviceManager.GetService<UserService>().CurrentUser.PCubedID; }
        }

        private void Load(SyncCallback callback, long revision, Dictionary<string, object> server)
        {
            if (server == null)
            {
                Report(callback, true, SyncState.LocalOnly, null);
                return;
            }
            m_local = (Dictionary<string, object>)TreeJson.Copy(server);
            Remember(revision);
            Report(callback, true, SyncState.UpToDate, server);
        }

        private void Push(SyncCallback callback)
        {
            Dictionary<string, object> sent = (Dictionary<string, object>)TreeJson.Copy(m_local);
            Send("/private_state/set", new Dictionary<string, object> { { "data", sent } }, r =>
            {
                long revision = 0;
                bool ok = r.IsSuccessful && r.ResponseData.TryGetTypedValue("revision", out revision);
                if (ok)
                {
                    Remember(revision);
                }
                Report(callback, ok, ok ? SyncState.UpToDate : SyncState.Unknown, sent);
            });
        }

        private void Fetch(Action<bool, long, Dictionary<string, object>> done)
        {
            Send("/private_state/get", null, r =>
            {
                long revision;
                Dictionary<string, object> server;
                r.ResponseData.TryGetTypedValue("revision", out revision);
                r.ResponseData.TryGetTypedValue("data", out server);
                done(r.IsSuccessful, revision, server);
            });
        }

        private void Remember(long revision)
        {
            m_lastSynced = TreeJson.Write(m_local);
            ClientFile.SetRevision(UserID, revision);
        }

        private void Report(SyncCallback callback, bool success, SyncState state, Dictionary<string, object> server)
        {
            if (callback != null)
            {
                callback(success, state, m_local, server);
            }
        }
    }
}
