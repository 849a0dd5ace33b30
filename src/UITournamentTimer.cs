/*
 * Writes the time left until the tournament ends into its Text every frame. The text can be
 * prefixed with a translated "ends in" string that is looked up once in Start.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UITournamentTimer : MonoBehaviour
{
	public bool AddEndsInPrefix;

	string m_endsIn;
	Text m_text;

	void Awake()
	{
		m_text = GetComponent<Text>();
	}

	void Start()
	{
		StringTableData stringTableData = Database.Instance.GetData<StringTableData>();
		m_endsIn = stringTableData.Translate("ID_ENDSIN");
	}

	// Update is called once per frame
	public void Update() 
	{
		string text = TournamentTimer.Instance.GetTimeUntilTournamentEnd();

		if (AddEndsInPrefix)
		{
			text = string.Format("{0} {1}", m_endsIn, text);
		}
		m_text.text = text;
	}
}
