/*
 * Shows one league row with its translated name and its awe range, written with thousands
 * separators and with "+" appended for the top tier. MakeCurrentLeague toggles the current-league
 * marker.
 */
using UnityEngine;
using UnityEngine.UI;


using Data;

public class UILeagueEntry : MonoBehaviour
{
    [SerializeField] private Text m_textTitle;
    [SerializeField] private Text m_textStrength;
    [SerializeField] private GameObject m_currentLeague;

    public void Populate(League league)
    {
        var stringTable = Database.Instance.GetData<StringTableData>();
        if (m_textTitle != null)
        {
            m_textTitle.text = stringTable.Translate(league.Name);
        }

        if (m_textStrength != null)
        {
            // For example, with comma grouping in the current culture, 1000 and 5000 show as
            // "1,000 - 5,000", and the top tier adds "+".
            m_textStrength.text = league.MinAwe.ToString("N0") + " - " + league.MaxAwe.ToString("N0");
            
            if (league.IsTopTier)
            {
                m_textStrength.text += "+";
            }
        }
    }

    public void MakeCurrentLeague(bool enable)
    {
        // The marker must be assigned, unlike the two optional text fields.
        m_currentLeague.gameObject.SetActive(enable);
    }
}
