/*
 * Shows the user's alias in its Text, refreshing on creation and on each alias-change event until
 * the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UsePlayerAlias : MonoBehaviour
{	
	public void Awake()
	{
		Refresh();

		UserAlias.OnUserAliasChanged += Refresh;
	}
	
	public void Refresh()
	{
		Text txt = gameObject.GetComponent<Text>();
		if(txt != null)
		{
			txt.text = UserAlias.Instance.GetAlias();
		}
	}
	
	public void OnDestroy()
	{
		UserAlias.OnUserAliasChanged -= Refresh;
	}
}
