/*
 * Finds sprites by name in a serialized array, builds the lookup dictionary on first access, and
 * warns and returns null for unknown names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ImageLibrary
{
	public Sprite[] Resources;
	
	private Dictionary<string, Sprite> Images { get; set; }
	
	private void ToDictionary(Sprite[] sprites, Dictionary<string, Sprite> dictionary)
	{
		// Sprite names must be unique, since Dictionary.Add throws on a repeated key.
		foreach(Sprite sprite in sprites)
			dictionary.Add(sprite.name, sprite);
	}
	
	public Sprite this[string name]
	{
		get
		{
			if (Images == null)
			{
				Images = new Dictionary<string, Sprite>();
				ToDictionary(Resources, Images);
			}
			
			Sprite sprite;
			if (Images.TryGetValue(name, out sprite))
				return sprite;
			
			Debug.LogWarning("No such image: " + name);
			return null;
		}
	}
}
