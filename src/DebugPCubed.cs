using UnityEngine;
using UnityEngine.UI;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;

/// <summary>
/// PCubed panel, refreshed when the debug menu opens.
/// </summary>
[RequireComponent(typeof(Text))]
public class DebugPCubed : DebugTriggerListener
{
	/// <summary>
	/// Shows the signed-in user: id, name, alias and sign-in type.
	/// </summary>
	protected override void Refresh()
	{
		User user = CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser;
		GetComponent<Text>().text = string.Format("PCubed ID: {0}\nName: {1}\nAlias: {2}\nAuth: {3}",
			user.PCubedID, user.Name, user.Alias, user.PrimaryAuthService.Type);
	}
}
