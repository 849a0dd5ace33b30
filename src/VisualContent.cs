/*
 * Shows or hides a designated Node object. The GameObject extensions forward to it when a
 * VisualContent is present; otherwise SetVisible does nothing and IsVisible reports true.
 */
using UnityEngine;

public class VisualContent : MonoBehaviour 
{
	public GameObject				Node;

	public void SetVisible(bool visible)
	{
		Node.SetActive(visible);
	}
}
public static class VisualContentExtensions
{
	public static void SetVisible(this GameObject obj, bool visible)
	{
		VisualContent content = obj.GetComponent<VisualContent>();
		if(content != null)
		{
			content.SetVisible(visible);
		}
	}

	public static bool IsVisible(this GameObject obj)
	{
		VisualContent content = obj.GetComponent<VisualContent>();
		if(content != null)
		{
			return content.Node.activeSelf;
		}
		else
		{
			return true;
		}
	}
}
