/*
 * Leaderboard row that can switch to an expanded layout and highlights ranks one to three before
 * delegating to the base Populate.
 */
using UnityEngine.UI;
using UnityEngine;

public class UILeaderboardEntryTop : UILeaderboardEntry
{
	[SerializeField]
	protected GameObject	m_simpleInfo;

	[SerializeField]
	protected GameObject	m_expandedInfo;

	[SerializeField]
	protected Text			m_expandedScoreLabel;

	[SerializeField]
	protected Text			m_expandedNameLabel;

	[SerializeField]
	protected GameObject	m_backgroundFirst;

	[SerializeField]
	protected GameObject	m_backgroundSecond;

	[SerializeField]
	protected GameObject	m_backgroundThird;
	
	public void Populate(string name, long rank, long score, int prize_tier, bool isInTopTier)
	{
		if (isInTopTier)
		{
			m_simpleInfo.SetActive (false);
			m_expandedInfo.SetActive (true);

			// Later writes through these label fields land in the expanded labels.
			m_scoreLabel = m_expandedScoreLabel;
			m_nameLabel = m_expandedNameLabel;
		}

		// Each background is optional; for rank 2 only the second is active.
		if (m_backgroundFirst != null)
		{
			m_backgroundFirst.SetActive( rank == 1 );
		}
		if (m_backgroundSecond != null)
		{
			m_backgroundSecond.SetActive( rank == 2 );
		}
		if (m_backgroundThird != null)
		{
			m_backgroundThird.SetActive( rank == 3 );
		}


	
		Populate(name, rank, score, prize_tier);


		// Overwrites the score text with grouped digits plus a translated suffix, e.g. 12345
		// becomes "12,345" and then the suffix, with the separator set by the current culture.
		if( m_scoreLabel != null )
		{
			string popSmall = Data.Database.Instance.GetData<Data.StringTableData>().Translate("ID_POP_SMALL2");
			m_scoreLabel.text = score.ToString("N0") + popSmall;
		}


	}
}
