/*
 * Signs the player in through Facebook, makes sure the user_friends permission is granted, then
 * synchronises private user state and raises the scene's events. A button press shows a spinner
 * and the input shield, then takes one of three entry paths that all end in DoCheckForPermissions.
 * That method either requests the permission and continues in GotPermissions, or goes straight to
 * DoFacebookActions. Any failure ends in LoginFailure, which clears the spinner and shield. Static
 * helpers let other screens check or request the permission and open the friend invite dialog.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

using MelriLor.PCubed;
using MelriLor.Social;
using MelriLor.PCubed.Services;

/**
*   @brief Class for handling facebook login, and permissions for friend related games tasks
*
*/
public class FacebookLogin : MonoBehaviour
{
    public enum FBLoginLocation
    {
        NUF,
        RequestEnergy,
        RestoreProfile
    }

    public const string c_userFriendsPermission = "user_friends";

    public UnityEvent OnFacebookReady;
    public UnityEvent OnAuthenticatedPcubed;

    public FBLoginLocation LoginLocation;

    public GameObject LoadingSpinner;

    public void OnButtonPress()
    {
        ShowLoadingSpinner();

        InputShield.EnableInputShield();
        // Server sign-in runs first. If that is already done but the Facebook manager is logged
        // out, only the manager login runs; otherwise the permission check runs at once.
        if (!PersistentObjectComponent<MCTPCubedManager>.Instance.FacebookAuthenticated)
        {
            PersistentObjectComponent<MCTPCubedManager>.Instance.SignInWithFacebook(OnSignInFinished);
        }
        else if (!FacebookManager.Instance.IsLoggedIn)
        {
            FacebookManager.Instance.Login(DoCheckForPermissions);
        }
        else
        {
            DoCheckForPermissions(null);
        }
    }

    private void OnSignInFinished(bool success)
    {
        if (FacebookManager.Instance.IsLoggedIn)
        {
            DoCheckForPermissions(null);
        }
        else if (success)
        {
            // The server sign-in does not log the Facebook manager in, so it logs in here too.
            FacebookManager.Instance.Login(DoCheckForPermissions);
        }
        else
        {
            LoginFailure();
        }
    }

    /// <summary>
    /// Also used as the login callback. The request argument is never read, so null is passed on
    /// the direct paths.
    /// </summary>
    public void DoCheckForPermissions(FacebookRequest request)
    {
        if (FacebookManager.Instance.IsLoggedIn)
        {
            if (!FacebookManager.Instance.UserGrantedPermissions.Contains(c_userFriendsPermission))
            {
                FacebookManager.Instance.RequestPermissions(new List<string>
                {
                c_userFriendsPermission
                }, GotPermissions);
            }
            else
            {
                DoFacebookActions();
            }
        }
        else
        {
            LoginFailure();
        }
    }

    /// <summary>
    /// Reports through the callback whether the permission is already held or was just granted, and
    /// false when not logged in. A null callback is allowed; the permission request still happens.
    /// </summary>
    public static void CheckPermissions(Action<bool> onCallbackComplete = null)
    {
        if (FacebookManager.Instance.IsLoggedIn)
        {
            if (!FacebookManager.Instance.UserGrantedPermissions.Contains(c_userFriendsPermission))
            {
                FacebookManager.Instance.RequestPermissions(new List<string>
                {
                    c_userFriendsPermission
                }, 
                (request) => 
                {
                    bool success = !request.IsErrored;
                    if (onCallbackComplete != null)
                    {
                        onCallbackComplete(success);
                    }
                });
            }
            else
            {
                if (onCallbackComplete != null)
                {
                    onCallbackComplete(true);
                }
            }
        }
        else if (onCallbackComplete != null)
        {
            onCallbackComplete(false);
        }
    }

    public static bool HasRequiredPermissions
    {
        get
        {
            return FacebookManager.Instance.UserGrantedPermissions.Contains(c_userFriendsPermission);
        }
    }

    public static void OpenInviteFriends()
    {
        var stringTable = Data.Database.Instance.GetData<Data.StringTableData>();
        var inviteTitle = stringTable.Translate("ID_FACEBOOK_INVITE_TITLE");
        var inviteMessage = stringTable.TranslateWithParameter("ID_FACEBOOK_INVITE_MESSAGE", CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser.Name);
        // inviteMax goes into the request config together with the translated title and the
        // message, which takes the current user's name.
        int inviteMax = 10;

        // Without the permission this only asks for it and does not open the dialog, so the invite
        // has to be triggered again after granting.
        if (!FacebookManager.Instance.UserGrantedPermissions.Contains(c_userFriendsPermission))
        {
            FacebookManager.Instance.RequestPermissions(new List<string>
            {
               c_userFriendsPermission
            },
            (request) =>
            {
                // nothing to do here.
            });
        }
        else
        {
            InputShield.EnableInputShield();

            var config = new FacebookAppRequestConfig(inviteMessage,
                                                      null, null, null, inviteMax,
                                                      string.Empty, inviteTitle);

            // The shield is lowered in the completion callback, or straight away when AppRequest
            // returns false.
            if (!FacebookManager.Instance.AppRequest(config, (r) => { InputShield.DisableInputShield(); }))
            {
                InputShield.DisableInputShield();
            }
        }
    }

    public void GotPermissions(FacebookRequest request)
    {
        if (!request.IsErrored)
        {
            DoFacebookActions();
        }
        else
        {
            LoginFailure();
        }
    }

    private void DoFacebookActions()
    {
        Profile.PlayerProfile.NUF.NUFEvents[Profile.ProfileNUF.NUFEvent.UpsellFacebook] = true;

        // Notify analytics
        AnalyticsManager.OnFacebookLogin();

        // The callback is registered before the sync below is started. A true flag suppresses
        // OnAuthenticatedPcubed, while OnFacebookReady fires either way; only the NUF location
        // triggers the screen exit.
        PersistentObjectComponent<MCTPCubedManager>.Instance.FireWhenPrivateStateSynchronized(
                conflict_loaded_server =>
                {
                    var trigger = gameObject.GetComponent<ButtonTrigger>();
                    if (trigger != null && LoginLocation == FBLoginLocation.NUF)
                    {
                        trigger.SetTrigger("nuf_facebook.exit_screen");
                    }

                    if (!conflict_loaded_server && OnAuthenticatedPcubed != null)
                    {
                        OnAuthenticatedPcubed.Invoke();
                    }

                    if (OnFacebookReady != null)
                    {
                        OnFacebookReady.Invoke();
                    }
                });

        HideLoadingSpinner();

        // Passes true only for the restore-profile location.
        PersistentObjectComponent<MCTPCubedManager>.Instance.SynchronisePrivateUserState(LoginLocation == FBLoginLocation.RestoreProfile);
    }

    /// <summary>
    /// Shared end of every failed branch; it undoes both things OnButtonPress turned on.
    /// </summary>
    private void LoginFailure()
    {
        HideLoadingSpinner();
        InputShield.DisableInputShield();
    }

    private void ShowLoadingSpinner()
    {
        if(LoadingSpinner != null)
        {
            LoadingSpinner.SetActive(true);
            LoadingSpinner.GetComponent<Animator>().Play("loading_wheel_anim");
        }
    }

    private void HideLoadingSpinner()
    {
        if(LoadingSpinner != null)
        {
            LoadingSpinner.GetComponent<Animator>().StopPlayback();
            LoadingSpinner.SetActive(false);
        }
    }
}
