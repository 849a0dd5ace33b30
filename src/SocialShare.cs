/*
 * Captures a region of the share popup as a PNG and hands it, with share text, to Android's share
 * chooser. The static Share methods find the popup under the UI root, let SocialSharePopulator
 * fill it, copy its texts plus a fixed suffix into the component, and start DoSocialScreenshot.
 * The coroutine flashes, reads the screen region, optionally rotates it, writes it to the temp
 * cache and sends an intent. It then hides the popup and raises OnShareComplete.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using Data;

public class SocialShare : MonoBehaviour
{
    /// <summary>
    /// Raised by HideShareScreen after each share.
    /// </summary>
    public static Action OnShareComplete = null;

    public Camera Camera;
    public RectTransform ScreenShotZone;
    public GameObject Flash;
    public bool Rotate2Landscape = false;
    private string m_facebookShareString;
    private string m_twitterShareString;

    public static void ShareCard(Card card, bool isAttackCard)
    {
        var shareScreen = GetShareScreen();
        if(shareScreen != null)
        {
            AnalyticsManager.OnSocialShareCard(card);

            var populator = shareScreen.GetComponent<SocialSharePopulator>();
            populator.ShareCard(card, isAttackCard);

            var shareComponent = shareScreen.GetComponent<SocialShare>();

            shareComponent.m_facebookShareString = populator.FacebookShareText + " http://share.example/game";
            shareComponent.m_twitterShareString = populator.TwitterShareText + " http://share.example/game";
            shareComponent.DoSocialScreenshot();
        }
    }

    public static void ShareLevel()
    {
        var shareScreen = GetShareScreen();
        if(shareScreen != null)
        {
            AnalyticsManager.OnSocialShare("Level");

            var populator = shareScreen.GetComponent<SocialSharePopulator>();
            populator.ShareLevel();

            var shareComponent = shareScreen.GetComponent<SocialShare>();
            shareComponent.m_facebookShareString = populator.FacebookShareText + " http://share.example/game";
            shareComponent.m_twitterShareString = populator.TwitterShareText + " http://share.example/game";
            shareComponent.DoSocialScreenshot();
        }
    }

    public static void ShareLeaderboard()
    {
        var shareScreen = GetShareScreen();
        if (shareScreen != null)
        {
            AnalyticsManager.OnSocialShare("Leaderboard");

            var populator = shareScreen.GetComponent<SocialSharePopulator>();
            populator.ShareLeaderboard();

            var shareComponent = shareScreen.GetComponent<SocialShare>();
            shareComponent.m_facebookShareString = populator.FacebookShareText + " http://share.example/game";
            shareComponent.m_twitterShareString = populator.TwitterShareText + " http://share.example/game";
            shareComponent.DoSocialScreenshot();
        }
    }

    /// <summary>
    /// Returns null when no object is tagged UIRoot; in that case the Share methods do nothing,
    /// analytics included.
    /// </summary>
    private static GameObject GetShareScreen()
    {
        GameObject uiRoot = GameObject.FindGameObjectWithTag("UIRoot");
        if (uiRoot != null)
        {
            return uiRoot.GetComponent<UIRoot>().PopupsOverFrame.GetChildByName("Share");
        }
        return null;
    }

    public void DoSocialScreenshot()
    {
        gameObject.SetActive(true);
        Flash.SetActive(true);
        StartCoroutine(DoScreenShot());
    }

    IEnumerator DoScreenShot()
    {
        // The flash shows for 0.2 s. The coroutine then waits for end of frame so the captured
        // frame is fully rendered without it.
        yield return new WaitForSeconds(0.2f);

        Flash.SetActive(false);
        yield return new WaitForEndOfFrame();

        Vector3[] edgeCoords = new Vector3[4];
        ScreenShotZone.GetWorldCorners(edgeCoords);

        // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so indices 0
        // and 2 are opposite corners. Min and Abs turn them into a rect with positive size
        // whatever their order on screen.
        var topLeft = RectTransformUtility.WorldToScreenPoint(Camera, edgeCoords[0]);
        var bottomRight = RectTransformUtility.WorldToScreenPoint(Camera, edgeCoords[2]);
        var size = bottomRight - topLeft;

        var screenRect = new Rect(Mathf.Min(topLeft.x, bottomRight.x), Mathf.Min(topLeft.y, bottomRight.y), Mathf.Abs(size.x), Mathf.Abs(size.y));
        var width = (int)screenRect.width;
        var height = (int)screenRect.height;

        Debug.Log(string.Format("Screenshot: <{0}, {1}>", width, height));

        var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(screenRect, 0, 0);
        if (Rotate2Landscape)
        {
            Color32[] srcPixels = tex.GetPixels32();
            Color32[] destPixels = new Color32[srcPixels.Length];
            for (int x = 0; x < width; ++x)
                for (int y = 0; y < height; ++y)
                {
                    // Moves source pixel (x, y) to column y, row width-1-x of a texture that is
                    // height wide and width tall. Example: with width 3 and height 2, source (0,0)
                    // lands at index 4 (column 0, row 2), and source (2,0) lands at index 0.
                    destPixels[y + height * (width - x - 1)] = srcPixels[x + width * y];
                }
            tex = new Texture2D(height, width, TextureFormat.RGB24, false);
            tex.SetPixels32(destPixels);
        }
        tex.Apply();

        byte[] screenshot = tex.EncodeToPNG();

        // The texture is destroyed once the PNG bytes exist; only the file is used after this.
        Destroy(tex);

        // A new GUID per capture keeps earlier screenshot files from being overwritten.
        var image_path = Application.temporaryCachePath + @"/MCT_ScreenShot_" + Guid.NewGuid().ToString() + @".png";

        System.IO.File.WriteAllBytes(image_path, screenshot);

        Debug.Log(string.Format("Sharing text - {0}, {1}", m_facebookShareString, m_twitterShareString));

        var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var currentContext = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

        var objIntent = new AndroidJavaObject("android.content.Intent", "android.intent.action.SEND");
        // Only the Twitter text goes into the intent; the Facebook text is only logged.
        objIntent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", m_twitterShareString);

        var uriClass = new AndroidJavaClass("android.net.Uri");
        var uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + image_path);

        objIntent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM", uriObject);
        objIntent.Call<AndroidJavaObject>("setType", "image/png");

        currentContext.Call("startActivity", objIntent.CallStatic<AndroidJavaObject>("createChooser", objIntent, "Share"));

        // Waits one more frame before hiding the popup and raising OnShareComplete.
        yield return new WaitForEndOfFrame();
        HideShareScreen();
    }

    public void OnPostFailed(string error)
    {
        Debug.Log("Social Share Error:" + error);
    }

    public void OnPostSent(string channel)
    {
        Debug.Log("Social Share Finished");
    }

    public void HideShareScreen()
    {
        gameObject.SetActive(false);
        if (OnShareComplete != null)
        {
            OnShareComplete();
        }
    }
}
