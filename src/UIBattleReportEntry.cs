/*
 * Shows one battle report row and applies its reward. A Data instance is filled either from
 * NUFBattleReportSettings or from a GameMessage's Data dictionary, then Populate copies it into
 * the portrait and labels. OnButtonPress adds the experience to the player's city and applies the
 * message's effect. OnInfoButtonPress passes this entry to the tagged info popup, which reads the
 * same Data.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;
using UnityEngine.UI;

public class UIBattleReportEntry : MonoBehaviour
{
    /// <summary>
    /// Setters are private, so the two From methods are the only way to fill it; until one runs,
    /// GameMessage and DeckCards stay null.
    /// </summary>
    public class Data
    {
        public GameMessage GameMessage { get; private set; }

        public long ExperienceGain { get; private set; }

        public bool ExperienceBoosted { get; private set; }

        public string PlayerAlias { get; private set; }

        public string MonsterLevel { get; private set; }

        public int MonsterID { get; private set; }

        public bool OpponentWon { get; private set; }

        public int TotalCardsPlayed { get; private set; }

        public int TotalHealth { get; private set; }

        public int HealthRemaining { get; private set; }

        public int PerfectInteractions { get; private set; }

        public List<int> DeckCards { get; private set; }

        public long PopulationLoss { get; private set; }

        /// <summary>
        /// Settings-based reports always count as a win with no population loss and no message. The
        /// monster is a random MonsterData entry, not one taken from the settings.
        /// </summary>
        public void FromNUFBattleReportSettings(NUFBattleReportSettings settings)
        {
            ExperienceGain = settings.ExperienceGain;
            ExperienceBoosted = false;
            PlayerAlias = settings.PlayerAlias;
            MonsterLevel = settings.MonsterLevel.ToString();
            MonsterID = Database.Instance.GetData<MonsterData>().GetRandom().MonsterID;
            OpponentWon = false;
            TotalCardsPlayed = settings.TotalCardsPlayed;
            TotalHealth = settings.TotalHealth;
            HealthRemaining = settings.HealthRemaining;
            PerfectInteractions = settings.PerfectInteractions;
            DeckCards = new List<int>(settings.DeckCardIds);
            PopulationLoss = 0;
        }

        public void FromGameMessage(GameMessage gameMessage)
        {
            this.GameMessage = gameMessage;
            // Numbers are unboxed as long before narrowing, so a value stored as any other type
            // fails the cast. OpponentMonster, OpponentAlias, OpponentMonsterLevel, ExperienceGain
            // and PopulationLoss are read without a ContainsKey check.
            MonsterID = (int)(long)gameMessage.Data["OpponentMonster"];
            // Only the value 1 means the opponent won. Without the key, the flag keeps its prior
            // value, which is false on a new Data.
            if (gameMessage.Data.ContainsKey("OpponentWon"))
            {
                int iWon = (int)(long)gameMessage.Data["OpponentWon"];
                OpponentWon = (iWon == 1);
            }
            PlayerAlias = (string)gameMessage.Data["OpponentAlias"];
            MonsterLevel = ((long)gameMessage.Data["OpponentMonsterLevel"]).ToString();

            ExperienceGain = (long)gameMessage.Data["ExperienceGain"];
            ExperienceBoosted = false;
            if (gameMessage.Data.ContainsKey("ExperienceGainMultiplier"))
            {
                float multiplier = 1.0f;
                // The multiplier is parsed from text in the current culture, so any stored number
                // type works. For example, 150 XP with 1.5 becomes 225 and is marked boosted,
                // while text that fails to parse leaves XP unboosted.
                if (float.TryParse(gameMessage.Data["ExperienceGainMultiplier"].ToString(), out multiplier))
                {
                    ExperienceGain = Mathf.RoundToInt(ExperienceGain * multiplier);
                    ExperienceBoosted = true;
                }
            }

            if (gameMessage.Data.ContainsKey("OpponentCards"))
            {
                string oppCards = (string)gameMessage.Data["OpponentCards"];
                DeckCards = CardEncodingHelper.DecodeCardIDsFromString(oppCards);
            }
            else
            {
                DeckCards = new List<int>(Profile.PlayerProfile.AttackCards.Deck.Cards);
            }

            // Each optional stat is reset to 0 before its check, so a missing key shows 0 rather
            // than a value from an earlier fill.
            TotalCardsPlayed = 0;
            if (gameMessage.Data.ContainsKey("TotalCardsPlayed"))
            {
                TotalCardsPlayed = (int)(long)gameMessage.Data["TotalCardsPlayed"];
            }
            TotalHealth = 0;
            if (gameMessage.Data.ContainsKey("TotalHealth"))
            {
                TotalHealth = (int)(long)gameMessage.Data["TotalHealth"];
            }
            HealthRemaining = 0;
            if (gameMessage.Data.ContainsKey("HealthRemaining"))
            {
                HealthRemaining = (int)(long)gameMessage.Data["HealthRemaining"];
            }
            PerfectInteractions = 0;
            if (gameMessage.Data.ContainsKey("InteractionPerfects"))
            {
                PerfectInteractions = (int)(long)gameMessage.Data["InteractionPerfects"];
            }

            PopulationLoss = (long)gameMessage.Data["PopulationLoss"];
        }
    }

    public Image MonsterHead;
    public Color ColorBarWin;
    public Color ColorBarLoss;
    public Button Button;

    [SerializeField]
    private Text m_text;
    [SerializeField]
    private Text m_textOpponentName;
    [SerializeField]
    private Text m_textMonsterLevel;
    [SerializeField]
    private Text m_textXP;

    public string MonsterName { get; private set; }

    private Data m_data;
    public Data BattleReportData { get { return m_data; } }

    public void Populate(Data reportData, MonsterGraphicsLibrary monsterGraphicsLibrary)
    {
        m_data = reportData;
        MonsterData monsters = Database.Instance.GetData<MonsterData>();
        // MonsterID must exist in both MonsterData and the graphics library, which supply the name
        // and the portrait.
        MonsterName = monsters[m_data.MonsterID].Name;
        global::Data.StringTableData stringTable = Database.Instance.GetData<global::Data.StringTableData>();
        MonsterHead.sprite = monsterGraphicsLibrary[m_data.MonsterID].BattlePortraits.Default.LoadAs<Sprite>(true);

        // Each label is optional and skipped when unassigned. On a loss, the translated pattern
        // gets the population loss as {0} and the translated population word as {1}.
        if (m_text != null)
        {
            if (m_data.OpponentWon)
            {
                string translatedPop = stringTable.Translate("ID_POP_SMALL2");
                string translatedDefend = stringTable.Translate("ID_BATTLE_REPORT_POP_LOST");
                m_text.text = string.Format(translatedDefend, m_data.PopulationLoss, translatedPop);
            }
            else
            {
                m_text.text = stringTable.Translate("ID_BATTLE_REPORT_POP_WON");
            }
        }

        if (m_textOpponentName != null)
        {
            m_textOpponentName.text = m_data.PlayerAlias;
        }
        if (m_textMonsterLevel != null)
        {
            m_textMonsterLevel.text = m_data.MonsterLevel;
        }
        if (m_textXP != null)
        {
            string translatedXp = stringTable.Translate("ID_XP_SMALL");
            m_textXP.text = "+ " + m_data.ExperienceGain.ToString("N0") + translatedXp;
        }
    }

    public void OnButtonPress()
    {
        // ExperienceGain is narrowed to int here. The boosted flag is ORed in, so an unboosted
        // report never clears it. Settings-based reports have no message, so only the XP is
        // applied.
        int experienceGain = (int)m_data.ExperienceGain;
        Profile.PlayerProfile.City.AddExperience(experienceGain);
        TemporaryRewards.Instance.LastCityXPBoosted |= m_data.ExperienceBoosted;

        if (m_data.GameMessage != null)
        {
            m_data.GameMessage.ApplyEffect();
        }
    }

    public void OnInfoButtonPress()
    {
        // The popup is looked up by tag on each press. FindGameObjectWithTag finds only active
        // objects, and the found object must carry UIBattleReportInfo.
        GameObject infoPopup = GameObject.FindGameObjectWithTag("BattleReportInfoPopup");
        UIBattleReportInfo infoScript = infoPopup.GetComponent<UIBattleReportInfo>();
        infoScript.Populate(this);
    }
}
