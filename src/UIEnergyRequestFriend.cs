/*
 * Shows one friend's name, optional alias and Facebook picture in an energy request entry.
 */
using Data;
using MelriLor.PCubed;
using MelriLor.Social;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIEnergyRequestFriend : MonoBehaviour
{
    [HideInInspector]
    public User FriendUser;

    [SerializeField]
    private Text m_friendName = default(Text);
    [SerializeField]
    private Text m_friendAlias = default(Text);
    [SerializeField]
    private RawImage m_friendImage = default(RawImage);

    /// <summary>
    /// A null user leaves the entry unchanged. The picture loads only when a Facebook friend's ID
    /// matches the user's primary auth ID, and the first match wins.
    /// </summary>
    public void Populate(User user)
    {
        if (user != null)
        {
            m_friendName.text = user.Name;
            if (m_friendAlias != null)
            {
                m_friendAlias.text = user.Alias;
            }
            FriendUser = user;

            foreach (var fbFriend in MelriLor.Social.FacebookManager.Instance.Friends)
            {
                if (fbFriend.ID == user.PrimaryAuthService.ID)
                {
                    StartCoroutine(LoadFriendImage(fbFriend.PictureURL));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Yields until the download finishes, then puts the downloaded texture on the image.
    /// </summary>
    IEnumerator LoadFriendImage(string url)
    {
        var imageLoader = new WWW(url);
        yield return imageLoader;
        m_friendImage.texture = imageLoader.texture;
    }
}
