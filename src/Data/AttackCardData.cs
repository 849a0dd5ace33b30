/*
 * Loads attack cards from a text resource, groups their IDs by rarity, and applies lists of
 * gacha-excluded and limited-edition card IDs. Load runs Reload on the card table and then
 * ReloadSpecialCardData. Both end by flagging limited-edition cards, so the flags follow whichever
 * list is current. Each card ID must equal its row position, which lets an ID double as an index
 * into the container.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Data
{
    public class AttackCardData : TypedDatabaseContainer<AttackCard>,
        IReloadableDatabaseContainer
    {
        /// <summary>
        /// Card IDs grouped by rarity; a rarity with no cards has no key.
        /// </summary>
        public Dictionary<CardRarity, List<int>> CardsByRarity = new Dictionary<CardRarity, List<int>>();
        public List<int> GatchaExcludedCards = new List<int>();
        public List<int> LimitedEditionCards = new List<int>();

        public AttackCardData()
            : base()
        {
            TextResource = "Data/AttackCards";
        }

        public override void Load()
        {
            var cards = Resources.Load(TextResource) as TextAsset;
            Reload(cards);

            ReloadSpecialCardData(Resources.Load("Data/SpecialCardData") as SpecialCardData);
        }

        public void Reload(TextAsset text)
        {
            // Both collections are emptied first, so a reload replaces the table instead of
            // appending to it.
            Data.Clear();

            CardsByRarity.Clear();

            var reader = new TSVFileReader(text.text, true);
            for (int i = 0; i < reader.NumRows; ++i)
            {
                var card = AttackCard.Create(reader);
                Data.Add(card);

                // Checked after the card is added; for example, IDs 0, 1 and 3 fail at row 2.
                if (card.CardID != i)
                    throw new ArgumentException("Invalid Card ID at index " + i + ". This ID should be contiguous and start at 0");

                // Create cards by rarity sections
                if (!CardsByRarity.ContainsKey(card.Rarity))
                    CardsByRarity[card.Rarity] = new List<int>();

                CardsByRarity[card.Rarity].Add(card.CardID);
            }

            RefreshLimitedEditionCards();
        }

        public void ReloadSpecialCardData(SpecialCardData scd)
        {
            // A missing asset leaves no cards excluded and none limited.
            if (scd != null)
            {
                GatchaExcludedCards = scd.ExcludedAttackCards;
                LimitedEditionCards = scd.LimitedEditionAttackCards;
            }
            else
            {
                GatchaExcludedCards = new List<int>();
                LimitedEditionCards = new List<int>();
            }

            RefreshLimitedEditionCards();
        }

        public int GetRandomCardID(CardRarity rarity)
        {
            var cardList = CardsByRarity[rarity];
            // The value drawn is a card ID from the rarity's list, not a list position. Redraws
            // repeat, with replacement, until the ID is not in the excluded list.
            int index = cardList[UnityEngine.Random.Range(0, cardList.Count)];

            while (GatchaExcludedCards.Contains(index))
            {
                index = cardList[UnityEngine.Random.Range(0, cardList.Count)];
            }

            return index;
        }

        private void RefreshLimitedEditionCards()
        {
            // IDs above the last card are logged and skipped. Flags are only set here, never
            // cleared.
            int maxIndex = Data.Count - 1;

            foreach(var index in LimitedEditionCards)
            {
                if (index > maxIndex)
                {
                    Debug.LogError("Invalid Card ID in Limited Edition Attack Cards");
                    continue;
                }

                var card = Data[index];
                card.IsLimitedEdition = true;
            }
        }

    }
}
