/*
 * Resets the player profile, clears the remembered last and next scenes and restarts from the
 * Loading scene, loaded asynchronously or not as the device-quality setting says.
 */
using UnityEngine;

public class ResetProfileButton : MonoBehaviour 
{

	public void OnResetProfileClicked()
	{
		DoReset();
	}

	public void DoReset()
	{
		Profile.PlayerProfile.Reset();
        SceneLoaderMemory.LastScene = string.Empty;
        SceneLoaderMemory.NextScene = string.Empty;

		if( PersistentObjectComponent<DeviceQualityManager>.Instance.UseAsyncLoading )
		{
			Application.LoadLevelAsync("Loading");
		}
		else
		{
			Application.LoadLevel("Loading");
		}
	}
}
