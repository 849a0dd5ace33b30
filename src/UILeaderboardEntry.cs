/*
 * Fills one leaderboard row, either with plain text only or with a display-settings colour scheme.
 * The scheme also sets outlines, shadows, the prize tier image, background, border and the effect
 * objects.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;

public class UILeaderboardEntry : MonoBehaviour
{
	/// <summary>
	/// m_score and m_name are used by the coloured form, and m_scoreLabel and m_nameLabel by the
	/// plain one.
	/// </summary>
	[SerializeField] protected Text m_score;
	[SerializeField] protected GameObject m_name;
	[SerializeField] protected GameObject m_rank;
	[SerializeField] protected Text m_prizeTierText;
	[SerializeField] protected Image m_prizeTierImage;
	[SerializeField] protected Image m_backgroundImage;
	[SerializeField] protected Image m_borderImage;

	[SerializeField] protected GameObject m_stripes01;
	[SerializeField] protected GameObject m_stripes02;
	[SerializeField] protected GameObject m_gleam;
	[SerializeField] protected GameObject m_particles;
	[SerializeField] protected Text m_scoreLabel;
	[SerializeField] protected Text m_nameLabel;

	/// <summary>
	/// Plain form without a colour scheme: name, rank, score and prize tier into their labels.
	/// </summary>
	public void Populate(string name, long rank, long score, int prize_tier)
	{
		m_nameLabel.text = name;
		m_rank.GetComponent<Text>().text = "#" + rank.ToString("N0");
		m_scoreLabel.text = score.ToString("N0");
		if (m_prizeTierText != null)
		{
			m_prizeTierText.text = (prize_tier + 1).ToString("N0"); //prize tier is 0 based on server, +1 for UI
		}
	}

	public void Populate(string name, long rank, long score, int prize_tier, LeaderboardDisplaySettings.PopulationData displayData)
	{
		// The name, rank and score objects each need Outline and Shadow components alongside their
		// Text.
		var nt = m_name.GetComponent<Text>();
		nt.text = name;
		nt.color = displayData.TextColor;
		nt.GetComponent<Outline>().effectColor = displayData.TextShadow;
		nt.GetComponent<Shadow>().effectColor = displayData.TextShadow;

		var rt = m_rank.GetComponent<Text>();
		rt.text = "#" + rank.ToString("N0");
		rt.color = displayData.TextColor;
		rt.GetComponent<Outline>().effectColor = displayData.TextShadow;
		rt.GetComponent<Shadow>().effectColor = displayData.TextShadow;

		if (m_prizeTierText != null)
		{
			m_prizeTierText.text = (prize_tier + 1).ToString("N0"); //prize tier is 0 based on server, +1 for UI
			m_prizeTierText.color = displayData.TextColor;
		}

		StringTableData stringTable = Database.Instance.GetData<StringTableData>();
		// The score is followed by this translated suffix, e.g. 12345 becomes 12,345 plus that
		// text.
		string popText = stringTable.Translate("ID_POP_SMALL2");

		Text st = m_score.GetComponent<Text>();
		st.text = score.ToString("N0") + popText;
		st.color = displayData.TextColor;
		st.GetComponent<Outline>().effectColor = displayData.TextShadow;
		st.GetComponent<Shadow>().effectColor = displayData.TextShadow;

		if (m_prizeTierImage != null)
		{
			// The prize tier stays zero based here; tiers without a texture get the default
			// sprite.
			m_prizeTierImage.sprite = PersistentObjectComponent<PrizeTierTextures>.Instance.GetPrizeTierTexture(prize_tier);
		}

		// The background and border images must be assigned, since only the prize tier text and
		// image are null-checked.
		m_backgroundImage.color = displayData.BackgroundColor;
		m_borderImage.color = displayData.BorderColor;

		// EnableStripes drives both stripe objects, the particles and the row's Animator together,
		// while the gleam is set separately.
		m_stripes01.SetActive(displayData.EnableStripes);
		m_stripes02.SetActive(displayData.EnableStripes);
		m_particles.SetActive(displayData.EnableStripes);
		m_gleam.SetActive(displayData.EnableGleam);
		GetComponent<Animator>().enabled = displayData.EnableStripes;
	}
}
