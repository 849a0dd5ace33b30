/*
 * Turns the Escape key, which Android raises for its back button, into a press on the most
 * recently registered listener. The listeners form a stack whose top is the last list entry, and a
 * listener that reports it handled the press is removed. When no listeners are left, the app goes
 * to the background, but only while a "Start" or "CityHub" scene is active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AndroidBackButton : MonoBehaviour
{
	private List<AndroidBackButtonListener>  m_windowList = new List<AndroidBackButtonListener>();	
	
	public void RegisterBackButton(AndroidBackButtonListener listener)
	{
		m_windowList.Add(listener);
	}
	
	public void DeRegisterBackButton(AndroidBackButtonListener listener)
	{
		if (m_windowList.Contains(listener))
		{
			m_windowList.Remove(listener);
		}
	}
	
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (m_windowList.Count > 0)
			{
				// The newest registration answers first, so back closes the innermost window
				// before the ones beneath it.
				AndroidBackButtonListener topListener = m_windowList[m_windowList.Count-1];
				if ((topListener != null) && (topListener.OnButtonPressed() == true))
				{
					m_windowList.Remove(topListener);	
				}
			}
			else
			{
				HandleExitApp();
			}
		}
	}

	private void HandleExitApp()
	{
		GameObject uiRootObj = GameObject.FindGameObjectWithTag("UIRoot");
		
		if (uiRootObj != null)
		{
			UIRoot uiRoot = uiRootObj.GetComponent<UIRoot>();
			List<string> filterPrefixesToCheck = new List<string>{"Start", "CityHub"};
		
			foreach (string nameToTest in filterPrefixesToCheck)
			{
				GameObject testObj = uiRoot.Scenes.GetChildByName(nameToTest);
				if (testObj != null && testObj.activeInHierarchy == true)
				{
					AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
					AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
					
					if(jo != null)
					{
						// moveTaskToBack(true) sends the Android task to the background without
						// quitting the app.
						jo.Call<bool>("moveTaskToBack", true);
					}
					break;
				}
			}
		}
	}
}
