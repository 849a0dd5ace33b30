/*
 * Fills one opponent row from a match description and the opponent's public user state. Choosing
 * to attack makes that match the current match and reports the selection and its list position to
 * analytics. The labels and card bar are optional, while the rarity image and sprite array must be
 * set. Populate must run before AttackOpponent, which otherwise passes a null match.
 */
using MelriLor.PCubed;
using UnityEngine;
using UnityEngine.UI;
using Data;

/// <summary>
/// Update the matchmaking entry UI for a found opponent in BattlePreview.cs
/// </summary>
public class UIMatchMakingEntry : MonoBehaviour
{
    [SerializeField] private CardColorBarPlayer m_cardColorBar;
    [SerializeField] private Text m_nameLabel;
    [SerializeField] private Text m_rankLabel;
    [SerializeField] private Text m_cityLevel;
    [SerializeField] private Text m_popPrize;
    [SerializeField] private Image m_cityRarityImage;
    [SerializeField, Tooltip("Should match CardRarity enums in order")]
    private Sprite[] m_cityRaritySprites;

    private string m_userName;
    private MatchDescription m_matchDescription;
    private int m_index;

	public void Populate(int index, MatchDescription description, MCTPublicUserState userState)
    {
        m_index = index;
        m_matchDescription = description;
        m_userName = m_matchDescription.Alias;

        if (m_rankLabel != null)
        {
            // For example, rank 1234 shows as "#1,234" where the current culture groups thousands
            // with commas.
            m_rankLabel.text = "#" + m_matchDescription.Rank.ToString("N0"); // Add commas
        }

        if (m_cityLevel != null)
        {
            m_cityLevel.text = userState.CityLevel.ToString("N0"); // Add commas
        }

        if (m_popPrize != null)
        {
            m_popPrize.text = description.ScoreForWin.ToString("N0"); // Add commas
        }

        PopulateName(m_userName);

		// card bars
        if (m_cardColorBar != null)
        {
            // Turned off before ManualRefresh, so the bar shows the opponent's defense card IDs
            // passed in here.
            m_cardColorBar.AutoPopulate = false;
			m_cardColorBar.ManualRefresh(userState.DefenseCardsIDs);
        }
		
        // Indexed by the rarity's integer value, so the array needs an entry for every rarity, in
        // enum order, or the lookup throws IndexOutOfRangeException.
        m_cityRarityImage.sprite = m_cityRaritySprites[((int)userState.HighestDefenseCardRarity)];
	}

    public void PopulateName(string name)
    {
        if (m_nameLabel != null)
        {
            m_nameLabel.text = name;
        }
    }
	
    public void AttackOpponent()
    {
		Debug.Log("Checking Opponent Is Valid: " + m_userName);
		// The stored index reports the row's position to analytics along with the chosen match.
		PersistentObjectComponent<CurrentMatch>.Instance.SetCurrentMatch(m_matchDescription);
		AnalyticsManager.OnSelectOpponent(m_index, m_matchDescription);
    }
    
	public void ShowOpponentInfo()
    {
		// Only logs the name and match, and changes nothing.
		Debug.Log("Getting Opponent Info: " + m_nameLabel.text + " " + m_matchDescription);
    }
}
