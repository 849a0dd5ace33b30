/*
 * Keeps the player's alias in the profile, cleans new aliases and sends them to the user service.
 * The constructor registers PushCurrentAlias to run once logged in, and SetAlias pushes at once
 * when already logged in. A push happens only while the profile marks the alias dirty.
 */
using UnityEngine;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using System;
using System.Text.RegularExpressions;
using Profile;
using Data;

/// <summary>
/// Singleton.
/// Keeps track of the current user alias and whether it has changed 
/// </summary>
public class UserAlias
{
	public delegate void UserAliasChangedEvent();
	public static event UserAliasChangedEvent OnUserAliasChanged;

	private static UserAlias s_instance = null;
	
	public UserAlias()
	{
		PersistentObjectComponent<MCTPCubedManager>.Instance.FireWhenLoggedIn(PushCurrentAlias);
	}
	
	
	public static void UserAliasChanged()
	{
		if (OnUserAliasChanged != null)
		{
			OnUserAliasChanged();
		}	
	}
	
	///
	/// Instance
	///
	public static UserAlias Instance
	{
		get
		{
			// check instance is created
			if(s_instance == null)
			{
				// The instance is created on first access, which is also when the login callback
				// is registered.
				s_instance = new UserAlias();
			}
			return s_instance;
		}
	}
	
	
	/// <summary>
	/// Return the current name.
	/// </summary>
	public string GetAlias()
	{
		string alias = PlayerProfile.PCubed.Alias;
		
		if (string.IsNullOrEmpty(alias))
		{
			// The placeholder is only displayed; the stored alias stays empty.
			return Database.Instance.GetData<StringTableData>().Translate("ID_UNNAMED_USER");
		}
		
		return alias;
	}
	
	public void SetAlias(string text)
	{
		text = SanitiseAlias(text);
		
		// The comparison uses the cleaned text, so "bob!" against a stored "BOB" changes nothing
		// and raises no event.
		if (text == PlayerProfile.PCubed.Alias)
		{
			return;
		}
		
		PlayerProfile.PCubed.Alias = text;
		
		if (PersistentObjectComponent<MCTPCubedManager>.Instance.LoggedIn)
			PushCurrentAlias();
		
		UserAliasChanged();
	}
	
	private void PushCurrentAlias()
	{
		if (PersistentObjectComponent<MCTPCubedManager>.Instance.LoggedIn && PlayerProfile.PCubed.AliasDirty)
		{		
			CoreObjectManager.ServiceManager.GetService<UserService>()
				.ChangeCurrentUserAlias(PlayerProfile.PCubed.Alias, OnAliasChanged);
		}
	}

	private void OnAliasChanged(bool success, User user, RequestStatus error)
	{
		if (success)
		{
			// The alias returned by the server is stored; a failed request leaves AliasValidated
			// unchanged.
			PlayerProfile.PCubed.AliasValidated = user.Alias;
		}
	}

	public string SanitiseAlias(string text)
	{
		// Uppercases, then removes every character except A-Z, digits and spaces, so "Jo-e 7!"
		// becomes "JOE 7".
		text = Regex.Replace(text.ToUpper(), @"[^A-Z0-9 ]", string.Empty);
		return text;
	}
}
