/*
 * Keeps a Text translated. Start subscribes OnLocalize to the language-change event and translates
 * once; after that, each enable re-translates and resubscribes, and each disable unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;

[RequireComponent(typeof(Text))]
public class UILocalise : MonoBehaviour
{
	public string Key;

	bool mStarted;

	void OnEnable()
	{
		// Skipped before Start, which subscribes itself, so the first enable does not subscribe
		// twice.
		if (mStarted)
		{
			OnLocalize();
			Database.Instance.GetData<StringTableData>().OnLanguageChanged += OnLocalize;
		}
	}

	void OnDisable()
	{
		Database.Instance.GetData<StringTableData>().OnLanguageChanged -= OnLocalize;
	}

	void Start ()
	{
		mStarted = true;
		Database.Instance.GetData<StringTableData>().OnLanguageChanged += OnLocalize;
		OnLocalize();
	}

	/// <summary>
	/// Called when the localization changes.
	/// </summary>
	public void OnLocalize ()
	{
		// If no localization key has been specified, use the label's text as the key
		if (string.IsNullOrEmpty(Key))
		{
			Text asText = GetComponent<Text>();
			if (asText != null)
			{
				// An empty key falls back to the label's current text, which then stays the key
				// for later translations.
				Key = asText.text;
			}
		}

		StringTableData stringTable = Database.Instance.GetData<StringTableData>();
		if (!string.IsNullOrEmpty(Key))
		{
			Value = stringTable.Translate(Key);
		}
	}

	public string Value
	{
		set
		{
			// An empty translation leaves the current text.
			if (!string.IsNullOrEmpty(value))
			{
				Text asText = GetComponent<Text>();
				if (asText != null)
				{
					asText.text = value;
				}
			}
		}
	}
}
