/*
 * Writes the current value into a Text, either through string.Format or through the string table's
 * TranslateWithParameter, which takes DisplayFormat when Localize is set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class AnimatedTextValue : AnimatedValue
{
	[Tooltip("How the value will be displayed - see https://msdn.microsoft.com/en-us/library/txafckwd(v=vs.110).aspx")]
	public string DisplayFormat = "{0}";

	[Tooltip("Display integer values only")]
	public bool IntegerOnly = false;

	[Tooltip("Localize DisplayFormat")]
	public bool Localize = false;

	private Text m_text;

	public override void UpdateDisplay()
	{
		if (m_text == null)
			return;

		if ( Localize == true )
		{
			// In the conditional, the truncated int widens back to float, so IntegerOnly passes a
			// float with no fraction. For example, 7.9 prints as 7 with "{0}" and as 7.00 with
			// "{0:F2}".
			m_text.text = Data.Database.Instance.GetData<Data.StringTableData>().TranslateWithParameter(
				DisplayFormat, IntegerOnly ? (int)CurrentValue : CurrentValue);
		}
		else
		{
			m_text.text = string.Format(DisplayFormat, IntegerOnly ? (int)CurrentValue : CurrentValue);
		}
	}

	protected override void Start()
	{
		m_text = GetComponent<Text>();

		base.Start();
	}


}
