/*
 * Greys out the child Text components and makes the Button non-interactable while GreyOutOn is
 * true. Awake records each Text's starting colour so that turning grey-out off restores it, and it
 * applies the current flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class ButtonGreyOut : MonoBehaviour
{
	public Color GreyedOutColor = new Color(0.435f, 0.435f, 0.435f, 1.0f);
	
	private bool m_greyOutEnabled = false;
	private Button m_button;
	/// <summary>
	/// Text added or recoloured after Awake isn't tracked, and turning grey-out off reverts
	/// recoloured text to its Awake colour.
	/// </summary>
	private List<KeyValuePair<Text, Color>> m_textComponents = new List<KeyValuePair<Text, Color>>();
	
	/// <summary>
	/// Set before Awake, the list is empty and the button is unset, so only the flag is stored;
	/// Awake applies it later.
	/// </summary>
	public bool GreyOutOn { get { return m_greyOutEnabled; }
		set
		{
			m_greyOutEnabled = value;
			SetGreyedOut(m_greyOutEnabled);
		}}
	
	private void Awake()
	{
		m_button = GetComponentInChildren<Button>();
		Text[] textComponents = GetComponentsInChildren<Text>();
		foreach (Text component in textComponents)
		{
			m_textComponents.Add(new KeyValuePair<Text, Color>(component, component.color));
		}
		SetGreyedOut(m_greyOutEnabled);
	}
	
	private void SetGreyedOut(bool enabled)
	{
		foreach (KeyValuePair<Text, Color> pair in m_textComponents)
		{
			pair.Key.color = enabled ? GreyedOutColor : pair.Value;
		}
		
		if (m_button != null)
		{
			m_button.interactable = !enabled;
		}
	}
}
