/*
 * Resets the Image colour to white on disable, so a tint doesn't carry over to the next enable.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ResetButtonColor : MonoBehaviour 
{
	void OnDisable ()
	{
		GetComponent<Image>().color = Color.white;
	}
}
