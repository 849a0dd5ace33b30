using System.Collections.Generic;

namespace MelriLor.Social
{
    /// <summary>
    /// Readers of Graph API answers.
    /// </summary>
    public static class FacebookHelpers
    {
        /// <summary>
        /// Sorts a permissions answer ({"data": [{"permission": name, "status": "granted" or
        /// "declined"}, ...]}) into the two lists, creating them when null; false when the answer
        /// holds no such list.
        /// </summary>
        public static bool ParsePermissions(IDictionary<string, object> permissions, ref List<string> granted, ref List<string> declined)
        {
            object data;
            if (permissions == null || !permissions.TryGetValue("data", out data) || !(data is IList<object>))
            {
                return false;
            }

            if (granted == null)
            {
                granted = new List<string>();
            }
            if (declined == null)
            {
                declined = new List<string>();
            }

            foreach (object entry in (IList<object>)data)
            {
                IDictionary<string, object> permission = entry as IDictionary<string, object>;
                if (permission == null)
                {
                    continue;
                }

                object name;
                object status;
                if (!permission.TryGetValue("permission", out name) || !permission.TryGetValue("status", out status))
                {
                    continue;
                }

                if (status as string == "granted")
                {
                    granted.Add(name as string);
                }
                else if (status as string == "declined")
                {
                    declined.Add(name as string);
                }
            }

            return true;
        }

        /// <summary>
        /// The value found by following the keys down nested objects, e.g. ("picture", "data",
        /// "url"); null when a key is missing or a step is not an object.
        /// </summary>
        public static object GetMemberFromSubTree(IDictionary<string, object> tree, params string[] path)
        {
            object node = tree;
            foreach (string key in path)
            {
                IDictionary<string, object> branch = node as IDictionary<string, object>;
                if (branch == null || !branch.TryGetValue(key, out node))
                {
                    return null;
                }
            }
            return node;
        }
    }
}
