/*
 * Decides at startup whether to load the main menu or fetch the expansion file first. Off Android,
 * or once the main OBB is found, Start goes straight to LoadMainMenuScene; otherwise it shows the
 * panel and download button. OnDownloadPressed starts the fetch, then DownloadOBB waits for the
 * file, loads it and either continues to the menu or restores the panel for another try. m_expPath
 * and m_obbPath are shared by these coroutines.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LaunchScreen : MonoBehaviour
{
    public Text InfoText;
	public GameObject InfoPanel;
	public GameObject DownloadButton;

	public string StorageUnavailableText;
	public string FileUnavailableText;
	public string FileInstalledText;

    private string m_expPath;
    private string m_obbPath;

    void Start()
	{
		if (GooglePlayDownloader.RunningOnAndroid())
		{           
			m_expPath = GooglePlayDownloader.GetExpansionFilePath();

			// A null or empty expansion path stops here with only the storage message; no download
			// button is offered.
			if (string.IsNullOrEmpty(m_expPath))
			{
				InfoPanel.SetActive(true);
				InfoText.text = StorageUnavailableText;
				return;
			}

            m_obbPath = GooglePlayDownloader.GetMainOBBPath(m_expPath);
            InfoText.text = (m_obbPath == null) ? FileUnavailableText : FileInstalledText;

            if (m_obbPath == null)
            {
                InfoPanel.SetActive(true);
                DownloadButton.SetActive(true);
            }
            else
            {
                StartCoroutine(LoadMainMenuScene());
            }
        }
        else
        {
            StartCoroutine(LoadMainMenuScene());
        }
    }

	public void OnDownloadPressed()
	{
		InfoPanel.SetActive(false);
		StartCoroutine(FetchOBBFromGooglePlay());
	}

	IEnumerator FetchOBBFromGooglePlay()
	{
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator(); 
		yield return new WaitForSeconds(1f);

        Debug.Log("Download OBB file");
		GooglePlayDownloader.FetchOBB();
        StartCoroutine(DownloadOBB());
	}

    IEnumerator DownloadOBB()
    {
        // Show dots while we load the .obb file.
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        Handheld.StartActivityIndicator();
        yield return new WaitForSeconds(1f);

        // Polls once a second, with no limit, until GetMainOBBPath reports the main file; it
        // relies on m_expPath set in Start.
        while (m_obbPath == null)
        {
            yield return new WaitForSeconds(1f);
            m_obbPath = GooglePlayDownloader.GetMainOBBPath(m_expPath);
        }

        string uri = "file://" + m_obbPath;
        Debug.Log("Load data from OBB file");
        // Version 0 is passed as the cache version; the yield below waits for the load to finish.
        WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
        yield return www; // Wait for the Asset Bundle to load.

        // If there's an error, go back to the start screen.
        if (www.error != null)
        {
            Handheld.StopActivityIndicator();
            Debug.Log(www.error);
            InfoText.text = www.error;
            InfoPanel.SetActive(true);
            // Showing the button again lets the player rerun OnDownloadPressed.
            DownloadButton.SetActive(true);
            yield break;
        }

        StartCoroutine(LoadMainMenuScene());
    }

	IEnumerator LoadMainMenuScene()
	{
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator();
		yield return new WaitForSeconds(1f);


        // Async loading is awaited until done; the blocking load is followed by a single
        // end-of-frame wait.
        if (PersistentObjectComponent<DeviceQualityManager>.Instance.UseAsyncLoading)
        {
            AsyncOperation async = Application.LoadLevelAsync("MainMenu");
            yield return async;//wait for the level to finish loading
        }
        else
        {
            Application.LoadLevel("MainMenu");
            yield return new WaitForEndOfFrame();
        }
    }
}
