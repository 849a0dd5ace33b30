/*
 * Shows the base value as an Image fill fraction, for example a radial fill.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class AnimatedRadialValue : AnimatedValue
{
	private Image m_Image;

	public override void UpdateDisplay()
	{
		if (m_Image == null)
			return;

		if (CurrentMax > CurrentMin)
		{
			// With min 10, max 50 and value 30, this gives (30-10)/40 = 0.5.
			m_Image.fillAmount = (CurrentValue - CurrentMin) / (CurrentMax - CurrentMin);
		}
		else
		{
			// An empty or inverted range shows as full, which avoids dividing by zero.
			m_Image.fillAmount = 1.0f;
		}
	}

	protected override void Start()
	{
		m_Image = GetComponent<Image>();

		base.Start();
	}
}
