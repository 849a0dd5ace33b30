/*
 * Restarts the flipbook animation each time this object is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(FlipbookComponent))]
public class ResetFlipbook : MonoBehaviour
{
	void OnEnable()
	{
		GetComponent<FlipbookComponent>().ResetAnimation();
	}
}
