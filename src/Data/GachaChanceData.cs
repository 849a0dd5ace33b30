/*
 * Reads gacha pack definitions from a tab-separated resource and draws packs at random by their
 * chances. Each row names a pack type and a CardPack of per-rarity card counts plus a chance. Load
 * groups the packs with a positive chance by type and warns when a type's chances don't add up to
 * 1. GetRandomCardPack then walks one type's list as a cumulative distribution.
 */
using System;
using System.Collections.Generic;



namespace Data
{
    public class GachaChanceData : DatabaseContainer
    {
        private Dictionary<CardPackType, List<CardPack>> m_cardPacks = new Dictionary<CardPackType, List<CardPack>>();

        public GachaChanceData()
        {
            TextResource = "Data/GachaChance";
        }

        public override void Load()
        {
            //clear the data
            m_cardPacks.Clear();
            Dictionary<CardPackType, float> totalChances = new Dictionary<CardPackType, float>();

            UnityEngine.TextAsset ttf = UnityEngine.Resources.Load(TextResource) as UnityEngine.TextAsset;

            TSVFileReader reader = new TSVFileReader(ttf.text, true);

            for (int i = 0; i < reader.NumRows; ++i)
            {
                reader.GetInt(); //consume/ignore pack count
                // The type column is read as the enum's integer value, not its name.
                CardPackType type = (CardPackType)reader.GetInt();

                CardPack pack = CardPack.Create(reader);

                // The key is created even when every pack of this type has zero chance, so such a
                // type ends up with an empty list.
                if (!m_cardPacks.ContainsKey(type))
                {
                    m_cardPacks[type] = new List<CardPack>();
                    totalChances[type] = 0;
                }

                //No need to cache packs that can't be drawn.
                if (pack.ChanceToGet > 0)
                {
                    m_cardPacks[type].Add(pack);
                    totalChances[type] += pack.ChanceToGet;
                }
            }

            // Each of the four checked types must appear in the file, or the totalChances lookup
            // throws KeyNotFoundException.
            if (!UnityEngine.Mathf.Approximately(totalChances[CardPackType.BasicCard], 1.0f))
            {
                UnityEngine.Debug.LogWarning("Gacha Chances for BasicCard do not sum to 1!");
            }

            if (!UnityEngine.Mathf.Approximately(totalChances[CardPackType.BasicPack], 1.0f))
            {
                UnityEngine.Debug.LogWarning("Gacha Chances for BasicPack do not sum to 1!");
            }

            if (!UnityEngine.Mathf.Approximately(totalChances[CardPackType.PremiumCard], 1.0f))
            {
                UnityEngine.Debug.LogWarning("Gacha Chances for PremiumCard do not sum to 1!");
            }

            if (!UnityEngine.Mathf.Approximately(totalChances[CardPackType.PremiumPack], 1.0f))
            {
                UnityEngine.Debug.LogWarning("Gacha Chances for PremiumPack pack do not sum to 1!");
            }
        }

        /// <summary>
        /// Example: chances 0.7, 0.2 and 0.1 with rand 0.85 give cumulative sums of 0.7 and then
        /// 0.9, so the second pack is returned. If rand is above the total, as with a total of 0.95
        /// and rand 0.97, the first pack is returned. The type must exist and must have at least
        /// one pack.
        /// </summary>
        public CardPack GetRandomCardPack(CardPackType cardPackType)
        {
            List<CardPack> cardPackSelection = m_cardPacks[cardPackType];

            float rand = UnityEngine.Random.Range(0.0f, 1.0f);

            float cumulativeChance = 0.0f;

            foreach (CardPack cardPack in cardPackSelection)
            {
                cumulativeChance += cardPack.ChanceToGet;

                if (rand <= cumulativeChance)
                {
                    return cardPack;
                }
            }

            //Should never get here?
            return cardPackSelection[0];
        }
    }

    public class CardPack
    {
        //how many of each rarity are contained in a pack
        public System.Collections.Generic.Dictionary<CardRarity, int> NumCards = new System.Collections.Generic.Dictionary<CardRarity, int>();
        //The odds of getting this pack
        public float ChanceToGet;
        //The total number of cards in a pack
        public int TotalNumCards;

        /// <summary>
        /// Columns are read in the fixed order Bronze, Silver, Gold, Diamond, then chance. Counts
        /// of 3, 1, 1 and 0 give a TotalNumCards of 5.
        /// </summary>
        public static CardPack Create(TSVFileReader reader)
        {
            CardPack pack = new CardPack();
            pack.NumCards[CardRarity.Bronze] = reader.GetInt();
            pack.NumCards[CardRarity.Silver] = reader.GetInt();
            pack.NumCards[CardRarity.Gold] = reader.GetInt();
            pack.NumCards[CardRarity.Diamond] = reader.GetInt();
            pack.ChanceToGet = reader.GetFloat();

            foreach (var rarity in pack.NumCards)
            {
                pack.TotalNumCards += rarity.Value;
            }

            return pack;
        }
    }
}
