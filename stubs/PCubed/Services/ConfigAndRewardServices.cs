// Stand-in for MelriLor.PCubed.Services.RemoteConfigService, RewardService and PayloadDescription (SDK not present): resource files and reward claims served by the local server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MelriLor.PCubed.Services
{
    /// <summary>
    /// One remote-config resource: a file (or folder) of the server's Resources folder.
    /// </summary>
    public class RemoteConfigResource
    {
        private IDictionary<string, object> m_values;

        internal RemoteConfigResource(string name, string url, IDictionary<string, object> values)
        {
            Name = name;
            Payload = new WWW(url);
            m_values = values;
        }

        /// <summary>The resource name (file name without extension).</summary>
        public string Name { get; private set; }

        /// <summary>The download of the resource's file.</summary>
        public WWW Payload { get; private set; }

        /// <summary>A top-level value of a .json resource; objects and arrays asked for as string come back as JSON text.</summary>
        public T GetResourceValue<T>(string key, T defaultValue)
        {
            object raw;
            if (m_values == null || !m_values.TryGetValue(key, out raw))
            {
                return defaultValue;
            }
            if (typeof(T) == typeof(string) && !(raw is string))
            {
                return (T)(object)TreeJson.Write(raw);
            }
            T value;
            m_values.TryGetTypedValue(key, defaultValue, out value);
            return value;
        }
    }

    /// <summary>
    /// Downloads the list of remote-config resources.
    /// </summary>
    public class RemoteConfigService : OnlineService
    {
        private Dictionary<string, RemoteConfigResource> m_resources = new Dictionary<string, RemoteConfigResource>();

        /// <summary>Config channel sent with each request.</summary>
        public int AppVersionForConfigs { get; set; }

        /// <summary>Whether a download has succeeded.</summary>
        public bool ConfigLoadedFromServer { get; private set; }

        /// <summary>Downloads the resource list; the operation (and callback) report success.</summary>
        public AsyncPCubedOperation<bool> RequestLatestConfig(bool force, Action<bool> callback = null)
        {
            AsyncPCubedOperation<bool> operation = new AsyncPCubedOperation<bool>();
            Send("/config/list", new Dictionary<string, object> { { "channel", AppVersionForConfigs } }, r =>
            {
                List<object> rows = null;
                bool ok = r.IsSuccessful && r.ResponseData.TryGetTypedValue("resources", out rows);
                if (ok)
                {
                    m_resources = rows.Cast<IDictionary<string, object>>().ToDictionary(
                        row => (string)row["name"],
                        row => new RemoteConfigResource((string)row["name"], (string)row["url"], row["values"] as IDictionary<string, object>));
                    ConfigLoadedFromServer = true;
                }
                operation.Complete(ok, ok);
                if (callback != null)
                {
                    callback(ok);
                }
            });
            return operation;
        }

        /// <summary>The named resource, or null.</summary>
        public RemoteConfigResource GetResource(string name)
        {
            RemoteConfigResource resource;
            return m_resources.TryGetValue(name, out resource) ? resource : null;
        }
    }

    /// <summary>
    /// One item of a claimed reward: a JSON reward pack.
    /// </summary>
    public class RewardItem
    {
        /// <summary>The reward pack as JSON text.</summary>
        public string Data { get; internal set; }
    }

    /// <summary>
    /// A claimed reward.
    /// </summary>
    public class Reward
    {
        /// <summary>Its items.</summary>
        public List<RewardItem> Items { get; internal set; }
    }

    /// <summary>Called when a claim has been answered.</summary>
    public delegate void RewardClaimedCallback(RequestStatus status, Reward reward);

    /// <summary>
    /// Claims rewards the server granted (tournament prizes).
    /// </summary>
    public class RewardService : OnlineService
    {
        /// <summary>The outcome of a claim.</summary>
        public class RewardClaimedData
        {
            /// <summary>The request's status.</summary>
            public RequestStatus Status { get; internal set; }

            /// <summary>The reward, null on failure.</summary>
            public Reward Reward { get; internal set; }
        }

        /// <summary>Claims the reward once; a second claim fails.</summary>
        public AsyncPCubedOperation<RewardClaimedData> ClaimReward(string rewardGUID, RewardClaimedCallback callback)
        {
            AsyncPCubedOperation<RewardClaimedData> operation = new AsyncPCubedOperation<RewardClaimedData>();
            Send("/reward/claim", new Dictionary<string, object> { { "guid", rewardGUID } }, r =>
            {
                Reward reward = null;
                List<object> items;
                if (r.IsSuccessful && r.ResponseData.TryGetTypedValue("items", out items))
                {
                    reward = new Reward { Items = items.Select(i => new RewardItem { Data = (string)i }).ToList() };
                }
                operation.Complete(reward != null, new RewardClaimedData { Status = r.Status, Reward = reward });
                if (callback != null)
                {
                    callback(r.Status, reward);
                }
            });
            return operation;
        }
    }

    /// <summary>
    /// A sale's payload description, kept as its data tree.
    /// </summary>
    public class PayloadDescription
    {
        /// <summary>The tree it was made from.</summary>
        public IDictionary<string, object> Data { get; private set; }

        /// <summary>Makes a description from a tree.</summary>
        public static PayloadDescription CreateFromDataTree(IDictionary<string, object> dataTree)
        {
            return new PayloadDescription { Data = dataTree };
        }
    }
}
