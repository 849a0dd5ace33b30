/*
 * Builds the defense card table from a tab-separated resource and applies special-card settings on
 * top. Reload parses the rows and groups card IDs by rarity. ReloadSpecialCardData swaps in the
 * gacha exclusion and limited-edition ID lists. Both then set IsLimitedEdition by indexing Data
 * with card IDs, which works because Reload requires each ID to equal its row index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Data
{
    public class DefenseCardData : TypedDatabaseContainer<DefenseCard>, IReloadableDatabaseContainer
    {
        /// <summary>
        /// Maps each rarity to its card IDs in file order; a rarity with no cards has no key at
        /// all.
        /// </summary>
        public Dictionary<CardRarity, List<int>> CardsByRarity = new Dictionary<CardRarity, List<int>>();

        public List<int> GatchaExcludedCards = new List<int>();

        public List<int> LimitedEditionCards = new List<int>();

        public DefenseCardData()
        {
            TextResource = "Data/DefenseCards";
        }

        /// <summary>
        /// Rows must be loaded first, because limited-edition flags are applied by indexing the
        /// loaded cards with card IDs.
        /// </summary>
        public override void Load()
        {
            TextAsset ttf = Resources.Load(TextResource) as TextAsset;
            Reload(ttf);

            ReloadSpecialCardData(Resources.Load("Data/SpecialCardData") as SpecialCardData);
        }

        public void Reload(TextAsset text)
        {
            Data.Clear();
            CardsByRarity.Clear();
            TSVFileReader reader = new TSVFileReader(text.text, true);
            for (int i = 0; i < reader.NumRows; ++i)
            {
                DefenseCard card = DefenseCard.Create(reader);
                Data.Add(card);
                // The card is added before this check, so the exception leaves Data holding every
                // row read so far, the bad one included.
                if (card.CardID != i)
                {
                    throw new ArgumentException("Invalid Card ID at index " + i + ". This ID should be contiguous and start at 0");
                }

                if (!CardsByRarity.ContainsKey(card.Rarity))
                {
                    CardsByRarity[card.Rarity] = new List<int>();
                }
                CardsByRarity[card.Rarity].Add(card.CardID);
            }

            RefreshLimitedEditionCards();
        }

        /// <summary>
        /// The lists are taken by reference from the asset, not copied. A null asset empties both
        /// lists, leaving no exclusions and no limited cards.
        /// </summary>
        public void ReloadSpecialCardData(SpecialCardData scd)
        {
            //Reset all cards
            foreach (var card in Data)
            {
                card.IsLimitedEdition = false;
            }

            if (scd != null)
            {
                GatchaExcludedCards = scd.ExcludedDefenseCards;
                LimitedEditionCards = scd.LimitedEditionDefenseCards;
            }
            else
            {
                GatchaExcludedCards = new List<int>();
                LimitedEditionCards = new List<int>();
            }
            RefreshLimitedEditionCards();
        }

        /// <summary>
        /// Draws uniformly from the rarity group and redraws while the ID is excluded. An integer
        /// Random.Range excludes its upper bound, so indices run from 0 to Count-1. A rarity with
        /// no cards throws KeyNotFoundException at the lookup.
        /// </summary>
        public int GetRandomCardID(Data.CardRarity rarity)
        {
            List<int> cardList = CardsByRarity[rarity];
            int cardID = cardList[UnityEngine.Random.Range(0, cardList.Count)];

            while (GatchaExcludedCards.Contains(cardID))
            {
                cardID = cardList[UnityEngine.Random.Range(0, cardList.Count)];
            }

            return cardID;
        }

        private void RefreshLimitedEditionCards()
        {
            int maxIndex = this.Data.Count - 1;
            foreach (int cardId in LimitedEditionCards)
            {
                if (cardId > maxIndex)
                {
                    Debug.LogError("Invalid Card ID in Limited Edition Attack Cards");
                    continue;
                }
                this.Data[cardId].IsLimitedEdition = true;
            }
        }
    }

    public class DefenseCard : Card
    {
        public DefenseCard() {}

        /// <summary>
        /// Hides Card.Create. A fresh DefenseCard is handed to Card.Create to be filled from the
        /// reader, and the as-cast gives null if another object comes back.
        /// </summary>
        public new static DefenseCard Create(TSVFileReader reader)
        {
            DefenseCard card = Card.Create(new DefenseCard(), reader) as DefenseCard;
            return card;
        }
    }
}
