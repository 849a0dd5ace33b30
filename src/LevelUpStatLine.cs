/*
 * Serializable set of references for one stat row on a level-up screen.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LevelUpStatLine
{
	public GameObject StatLine;

	public Image Icon;
	public UILocalise Label;
	public Text PreValue;
	public AnimatedTextValue PostValue;
}
