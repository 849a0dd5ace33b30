/*
 * Returns the transform as a RectTransform, or null when the object has a plain Transform.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static RectTransform rectTransform(this GameObject go)
    {
		return go.transform as RectTransform;
	}
}
