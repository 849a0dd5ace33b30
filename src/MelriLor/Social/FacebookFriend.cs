using System.Collections.Generic;

namespace MelriLor.Social
{
    /// <summary>
    /// A Facebook friend of the player, as the friends list of the Graph API gives it.
    /// </summary>
    public class FacebookFriend
    {
        /// <summary>
        /// The friend's Facebook id.
        /// </summary>
        public string ID;

        /// <summary>
        /// Address of the friend's picture, or null.
        /// </summary>
        public string PictureURL;

        /// <summary>
        /// A friend from one entry of the friends list ("id", "picture.data.url"); null when the
        /// entry has no id.
        /// </summary>
        public static FacebookFriend CreateFromDictionary(IDictionary<string, object> data)
        {
            object id;
            if (data == null || !data.TryGetValue("id", out id) || !(id is string))
            {
                return null;
            }

            FacebookFriend friend = new FacebookFriend();
            friend.ID = (string)id;
            friend.PictureURL = FacebookHelpers.GetMemberFromSubTree(data, "picture", "data", "url") as string;
            return friend;
        }
    }
}
