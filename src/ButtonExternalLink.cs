/*
 * Opens links with Application.OpenURL. OnOpenLink uses the inspector-set LinkURL, and each other
 * method opens a fixed web, social-media or support mail address.
 */
using UnityEngine;

public class ButtonExternalLink : MonoBehaviour
{
	public string LinkURL;
	
	public void OnOpenLink()
	{
		Application.OpenURL(LinkURL);
	}

	public void OpenLanriVikLink()
	{
		Application.OpenURL("http://games.publisher.example/mobile/index.html");
	}
	
	public void OpenLanriVikFacebookLink()
	{
		Application.OpenURL("https://www.facebook.com/000000000000000");
	}
	
	public void OpenSupportLink()
	{
		Application.OpenURL("mailto:support@publisher.example");
	}

	public void OpenLanriVikTwitterLink()
	{
		Application.OpenURL("https://twitter.com/examplegames");
	}
	
}
