/*
 * Runs in the loading scene and moves on to the scene named by SceneLoaderMemory.NextScene. Battle
 * is loaded additively, and the loader waits for effect preloading before removing itself; any
 * other value loads the main menu, which replaces this scene. Both paths show the device activity
 * indicator, wait one second and swap the audio libraries.
 */
using UnityEngine;
using System.Collections;

public class OnEnterLoading : MonoBehaviour
{
	public GameObject LoadingScreen;
	MCTServiceWatcher m_serviceWatcher;

	public void Awake()
	{
		LoadingScreen.SetActive( true );
		// Any NextScene other than Battle, null included, takes the main menu path.
		if (SceneLoaderMemory.NextScene == "Battle")
		{
			StartCoroutine(LoadBattleScene());
		}
		else
		{
			StartCoroutine(LoadMainMenuScene());
		}
	}

	IEnumerator LoadBattleScene()
	{
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator();

		yield return new WaitForSeconds(1);
		// Additive loading keeps this object alive through the load, so the coroutine can continue
		// and later destroy it.
		AsyncOperation async = Application.LoadLevelAdditiveAsync("Battle");
		yield return async;

		m_serviceWatcher = new MCTServiceWatcher();
		m_serviceWatcher.OnServicesFinished += DestroyLoadingScene;

		GameObject[] effectLibraries = GameObject.FindGameObjectsWithTag( "EffectLibrary" );
		foreach( GameObject effectLib in effectLibraries )
		{
			EffectResourceLoader resourceLoader = effectLib.GetComponent< EffectResourceLoader >();
			if( resourceLoader != null )
			{
				resourceLoader.AttachServiceWatcher( m_serviceWatcher );
			}
			else
			{
				Debug.LogWarning( "Effect Library \"" + effectLib.name + "\" does not have an EffectResourceLoader component to preload its effects!" );
			}
		}

		PersistentObjectComponent<AudioManager>.Instance.UnloadLibrary("MenuAudio");
		PersistentObjectComponent<AudioManager>.Instance.LoadLibrary("BattleAudio");
		// Checked only after every loader is attached and the audio is switched.
		// OnServicesFinished leads to DestroyLoadingScene, which stops the indicator and destroys
		// this object one second later.
		m_serviceWatcher.CheckServicesFinished();
	}

	IEnumerator LoadMainMenuScene()
	{
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator();

		yield return new WaitForSeconds(1);

		PersistentObjectComponent<AudioManager>.Instance.UnloadLibrary("BattleAudio");
		PersistentObjectComponent<AudioManager>.Instance.LoadLibrary("MenuAudio");

		if (PersistentObjectComponent<DeviceQualityManager>.Instance.UseAsyncLoading)
		{
			AsyncOperation async = Application.LoadLevelAsync("MainMenu");
			yield return async;
		}
		else
		{
			Application.LoadLevel("MainMenu");
			yield return new WaitForEndOfFrame();
		}
	}

	void DestroyLoadingScene()
	{
		StartCoroutine(StopLoading());
	}

	IEnumerator StopLoading()
	{
		Handheld.StopActivityIndicator();
		yield return new WaitForSeconds(1);
		Destroy(gameObject);
	}
}
