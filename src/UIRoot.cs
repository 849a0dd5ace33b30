/*
 * Holds the UI hierarchy's scene and popup containers. It also adds Transform extensions that find
 * a direct child by name, or a descendant by a slash-separated path with one name per level.
 */
using UnityEngine;

public class UIRoot : MonoBehaviour 
{
	// ------------------
	// Public Unity References
	public Transform Scenes;
	public Transform Popups;
	public Transform PopupsOverFrame;

	// ------------------
	// Mono
	void Awake() 
	{
	}
}

public static class UIRootExtensions
{
	public static GameObject GetChildByPath(this Transform transform, string path)
	{
		var components = path.Split('/');
		if (components.Length > 0)
		{
			var node = transform.GetChildByPath(components, 0);
			if (node != null)
			{
				return node.gameObject;
			}
		}

		return null;
	}

	/// <summary>
	/// Recurses one segment per level, following the first child whose name matches. When every
	/// segment is used up it returns the current transform, and an unmatched segment gives null.
	/// For example, "A/B" finds child B of child A.
	/// </summary>
	private static Transform GetChildByPath(this Transform transform, string[] components, int index)
	{
		if (0 <= index && index < components.Length)
		{
			foreach (Transform child in transform)
				if (child.gameObject.name == components[index])
					return child.GetChildByPath(components, index + 1);

			return null;
		}

		return transform;
	}

	public static GameObject GetChildByName(this Transform transform, string name)
	{
		foreach (Transform child in transform)
			if (child.gameObject.name == name)
				return child.gameObject;
		
		return null;
	}
}
