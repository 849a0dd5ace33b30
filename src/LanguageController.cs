/*
 * Reloads the string table whenever the application resumes from pause.
 */
using UnityEngine;
using Data;

public class LanguageController : MonoBehaviour
{
	private void OnApplicationPause(bool paused)
	{
		if (!paused)
		{
			Database.Instance.GetData<StringTableData>().Load();
		}
	}
}
