/*
 * Serializable resource path whose IsValid rejects only an exactly empty string.
 */
using UnityEngine;
using System;

[Serializable]
public class AssetObject
{
	public string ResourcePath;
	
	protected UnityEngine.Object m_loadedObject;

	public bool IsValid()
	{
        return ResourcePath != string.Empty;
	}
}
