/*
 * Serializable pairing of a name with a template GameObject resource.
 */
using UnityEngine;

[System.Serializable]
public class NamedSalesBannerUITemplate
{
	public string Name;
	public GameObject TemplateResource;
}
