/*
 * Draws proportional or counted slices on the Images below this object. Multislice sets image i's
 * fillAmount to one minus the share of the values before i; for example, Values {1, 1, 2} give
 * fills 1, 0.75 and 0.5. MultisliceDiscrete instead colors one image per unit of each value with
 * that value's color, skipping its own Image and painting the rest white.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[ExecuteInEditMode]
public class Multislice : MonoBehaviour
{
	public float[]			Values;
	public bool				DoRotate;


	private void Start()
	{
		Refresh();
	}

	public virtual void Refresh()
	{
		float total = 0.0f;
		foreach(float v in Values)
		{
			total += v;
		}

		Image[] images = GetComponentsInChildren<Image>();

		float cur = 1.0f;
		for(int i = 0; i < Values.Length && i < images.Length; ++i)
		{
			images[i].fillAmount = cur;
			cur -= Values[i] / total;
		}


		if(DoRotate)
		{
			RectTransform rect = this.gameObject.GetComponent<RectTransform>();
			// The rotation is 180 degrees minus 180 times the raw Values[0], not its share of the
			// total; for example, 0.25 gives 135 degrees.
			rect.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, ((Values[0] * -180.0f) + 180.0f)));
		}
	}
}

[ExecuteInEditMode]
public class MultisliceDiscrete : Multislice
{
	public Color[]			Colors;

	public override void Refresh()
	{
		Image[] images = GetComponentsInChildren<Image>();
		Image parent = this.gameObject.GetComponent<Image>();

		List<Color> finalValues = new List<Color>();
		for(int i = 0; i < Values.Length; ++i)
		{
			if(Values[i] > 0)
			{
				for(int t = 0; t < Values[i]; ++t)
				{
					finalValues.Add(Colors[i]);
				}
			}
		}

		int insertPos = 0;
		for(int i = 0; i < images.Length; ++i)
		{
			if(images[i] == parent)
				continue;


			if(insertPos < finalValues.Count)
			{
				images[i].color = finalValues[insertPos++];
			}
			else
			{
				images[i].color = Color.white;
			}
		}
	}	
}
