/*
 * Sets a Text, routing the value through an attached UILocalise as a key to translate.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UILocaliseExtensions
{
	public static void SetText(this Text textField, string text)
	{
		UILocalise localise = textField.GetComponent<UILocalise>();

		if (localise != null)
		{
			localise.Key = text;
			localise.OnLocalize();
		}
		else
		{
			textField.text = text;
		}
	}
}
