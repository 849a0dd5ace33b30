/*
 * Marks a child whose GraphicsContent the content clipper switches on or off.
 */
using UnityEngine;

public class UGUITestClippable : MonoBehaviour 
{
	public GameObject				GraphicsContent;
}
