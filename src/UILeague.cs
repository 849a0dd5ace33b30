/*
 * Each time it is enabled, writes the translated name of the player's current league into the
 * label, if a label is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;

public class UILeague :  MonoBehaviour
{
	[SerializeField]
	private Text m_leagueLabel;

	//If true, uses name from leagues.xml. Otherwise, use the name associated with the league number. 
	[SerializeField]
	private bool m_useDefaultNames;

	void OnEnable()
	{
		Populate();
	}

	protected void Populate()
	{
		StringTableData stringTable = Database.Instance.GetData<StringTableData>();

		if(m_leagueLabel != null)
		{
			// When set, the key is the Name of the league from Leagues.GetLeague; otherwise
			// Leagues.GetLeagueName supplies it.
			if (m_useDefaultNames)
			{
				string leagueName = Leagues.GetLeague(Profile.PlayerProfile.PCubed.CurrentLeague).Name;

				m_leagueLabel.text = stringTable.Translate(leagueName);
			}
			else
			{
				string leagueName = Leagues.GetLeagueName(Profile.PlayerProfile.PCubed.CurrentLeague);

				m_leagueLabel.text = stringTable.Translate(leagueName); 
			}
		}
	}
}
