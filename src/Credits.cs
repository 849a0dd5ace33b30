/*
 * Builds a credits list from the database's CreditsData and scrolls the view down through it over
 * time. Start caches the ScrollRect and fills its content once: a header, one prefab instance per
 * entry according to its type, then a footer. Update lowers the normalized position each frame and
 * jumps back to the top when it leaves 0 to 1. OnEnable also resets the view to the top.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;

[RequireComponent(typeof(ScrollRect))]
public class Credits : MonoBehaviour
{
	public float				ScrollSpeed;
	public bool					Localize;

	private ScrollRect			m_scroll;

	public GameObject			TitlePrefab;
	public GameObject			EntryPrefab;
	public GameObject			CopyrightPrefab;
	public GameObject			SpacePrefab;
	public GameObject			HeaderPrefab;
	public GameObject			FooterPrefab;


	private void Start()
	{
		m_scroll = GetComponent<ScrollRect>();

		CreateCredits();
	}

	private void OnEnable()
	{
		// m_scroll is null on the first enable because OnEnable runs before Start.
		if(m_scroll != null)
		{
			m_scroll.verticalNormalizedPosition = 1.0f;
		}
	}

	private void Update()
	{
		// Dividing by the content height turns ScrollSpeed into content units per second. For
		// example, height 2000 and speed 100 lower the position by 0.05 per second, so a full pass
		// takes 20 seconds.
		float total = 1.0f / m_scroll.content.sizeDelta.y;
		m_scroll.verticalNormalizedPosition -= (Time.deltaTime * total * ScrollSpeed);
		if(m_scroll.verticalNormalizedPosition > 1.0f || m_scroll.verticalNormalizedPosition < 0.0f)
		{
			m_scroll.verticalNormalizedPosition = 1.0f;
		}
	}



	public void CreateCredits()
	{
		// Any existing child means the list was already built, so a second call adds nothing.
		if(m_scroll.content.childCount > 0)
		{
			return;
		}

		GameObject headerObject = GameObject.Instantiate(HeaderPrefab) as GameObject;
		headerObject.transform.SetParent(m_scroll.content.transform, false);

		CreditsData credits = Data.Database.Instance.GetData<CreditsData>();

		// Entries are laid out in database order, and entry types without a case add nothing.
		for(int i = 0; i < credits.Count; ++i)
		{
			CreditsEntry entry = credits[i];

			switch(entry.Type)
			{
				case CreditsEntry.EntryType.Title:
					GameObject titleObject = GameObject.Instantiate(TitlePrefab) as GameObject;
					Text titleText = titleObject.GetComponentInChildren<Text>();

					string titleString = entry.Text;
					// When Localize is set, the entry text is used as a string table key and
					// replaced by its translation.
					if(Localize)
					{
						titleString = Data.Database.Instance.GetData<StringTableData>().Translate(titleString);
					}

					titleText.text = titleString;
					titleObject.transform.SetParent(m_scroll.content.transform, false);
					break;

				case CreditsEntry.EntryType.Text:
					GameObject entryObject = GameObject.Instantiate(EntryPrefab) as GameObject;
					Text entryText = entryObject.GetComponentInChildren<Text>();

					string entryString = entry.Text;
					if(Localize)
					{
						entryString = Data.Database.Instance.GetData<StringTableData>().Translate(entryString);
					}

					entryText.text = entryString;
					entryObject.transform.SetParent(m_scroll.content.transform, false);
					break;

				case CreditsEntry.EntryType.Copyright:
					GameObject copyrightObject = GameObject.Instantiate(EntryPrefab) as GameObject;
					Text copyrightText = copyrightObject.GetComponentInChildren<Text>();

					string copyrightString = entry.Text;
					if(Localize)
					{
						copyrightString = Data.Database.Instance.GetData<StringTableData>().Translate(copyrightString);
					}

					// Turns literal backslash-n sequences in the text into real line breaks.
					copyrightText.text = copyrightString.Replace("\\n", "\n");
					copyrightObject.transform.SetParent(m_scroll.content.transform, false);
					break;

				case CreditsEntry.EntryType.Space:
					GameObject spaceObject = GameObject.Instantiate(SpacePrefab) as GameObject;
					spaceObject.transform.SetParent(m_scroll.content.transform, false);
					break;

				case CreditsEntry.EntryType.Version:
					// The version line is left out entirely when AppVersion equals
					// UnknownParamString.
					if(MelriLor.Core.Parameters.AppVersion != MelriLor.Core.Parameters.UnknownParamString)
					{
						GameObject versionObject = GameObject.Instantiate(EntryPrefab) as GameObject;
						Text versionText = versionObject.GetComponentInChildren<Text>();

						string versionString = entry.Text;
						if(Localize)
						{
							// The entry text acts as a format string whose {0} receives
							// AppVersion. The localized path passes the version to
							// TranslateWithParameter, while the plain path uses string.Format.
							versionString = Data.Database.Instance.GetData<StringTableData>().TranslateWithParameter(versionString, MelriLor.Core.Parameters.AppVersion);
						}
						else
						{
							versionString = string.Format(versionString, MelriLor.Core.Parameters.AppVersion);
						}

						versionText.text = versionString;
						versionObject.transform.SetParent(m_scroll.content.transform, false);
					}
					break;

				default:
					break;
			}
		}

		GameObject footerObject = GameObject.Instantiate(FooterPrefab) as GameObject;
		footerObject.transform.SetParent(m_scroll.content.transform, false);
	}

}
