/*
 * Mirrors the base value's current min, max and value onto a Slider.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Slider))]
public class AnimatedBarValue : AnimatedValue
{
	private UnityEngine.UI.Slider m_slider;

	public override void UpdateDisplay()
	{
		if (m_slider == null)
			return;

		m_slider.minValue = CurrentMin;
		m_slider.maxValue = CurrentMax;
		m_slider.value = CurrentValue;
	}

	protected override void Start()
	{
		// The slider is cached before base.Start, so UpdateDisplay can use it. Until then
		// UpdateDisplay returns early.
		m_slider = GetComponent<UnityEngine.UI.Slider>();

		base.Start();
	}
}
