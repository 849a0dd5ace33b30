/*
 * Checks the database tables read from the shipped TSV files, and label translation. It looks up
 * cards, skills, elements, gacha packs, player levels, credits and monsters by ID. It also checks
 * that Diamond draws skip excluded cards, that malformed card rows throw, and that a label shows
 * its translation or, when the key is missing, the key itself.
 */
using System;
using Data;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 7: the tables are read from the shipped TSV files and the labels are translated.
    /// </summary>
    [Collection("Engine")]
    public class Job07DataTests
    {
        /// <summary>
        /// One name per tab-separated column, 14 in all; each theory row supplies exactly 14
        /// values, empty ones included.
        /// </summary>
        private const string Header = "CardID\tName\tDescription\tResource\tImage\tElement\tRarity\tDamage\tHandSkill\tHandSkillParameter\tHandSkillData\tPlaySkill\tPlaySkillParameter\tInteractionID\n";

        [Fact]
        public void DataTablesAndLocalisation()
        {
            Harness.Fresh();
            Database db = Database.Instance;
            AttackCardData attack = db.GetData<AttackCardData>();
            DefenseCardData defense = db.GetData<DefenseCardData>();
            // Every rarity in the enum must have at least one card in both the attack and the
            // defense table.
            foreach (CardRarity rarity in Enum.GetValues(typeof(CardRarity)))
            {
                Assert.NotEmpty(attack.CardsByRarity[rarity]);
                Assert.NotEmpty(defense.CardsByRarity[rarity]);
            }
            // The tables are indexed by card ID.
            Assert.Equal(HandSkillType.Combust, attack[16].HandSkill.Type);
            Assert.Equal(PlaySkillType.PoisonRed, defense[16].PlaySkill.Type);
            Assert.True(attack[27].IsLimitedEdition);
            Assert.Equal(1.5f, db.GetData<ElementalData>()[Element.Red, Element.Green]);
            Assert.Equal(HandSkillTarget.Self, db.GetData<HandSkillData>()[HandSkillType.Combust].Target);
            Assert.Equal(5, db.GetData<GachaChanceData>().GetRandomCardPack(CardPackType.BasicPack).TotalNumCards);
            Assert.Equal(120, db.GetData<PlayerLevelData>().Health(2));
            Assert.Equal(CreditsEntry.EntryType.Version, db.GetData<CreditsData>()[4].Type);
            // The formatted text is built from the card's skill and its parameter; card 26 gives
            // the string shown.
            Assert.Equal("50% critical chance", attack[26].GetFormattedHandSkill());
            Assert.Equal("Max 3 a deck", attack[16].GetFormattedPlaySkillLimits());

            // The title has a key and no text. The second label has empty text and a key absent
            // from the table, which ends up showing the key itself.
            GameObject title = Label("ID_GAMETITLE", null);
            GameObject missing = Label(string.Empty, "ID_NOT_IN_THE_TABLE");
            title.AddComponent<LanguageController>();
            // One frame runs, then the resume event is sent, before either text is read.
            Engine.RunFrames(1);
            Engine.SendApplicationPause(false);
            Assert.Equal("Monster Card Battles", title.GetComponent<Text>().text);
            Assert.Equal("ID_NOT_IN_THE_TABLE", missing.GetComponent<Text>().text);
        }

        [Fact]
        public void MonsterRowsFollowTheMonsterIDs()
        {
            Harness.Fresh();
            MonsterData monsters = Database.Instance.GetData<MonsterData>();
            foreach (MonsterID id in Enum.GetValues(typeof(MonsterID)))
            {
                // The row at index n must carry the name of the MonsterID whose value is n, so the
                // enum and the file have to stay in the same order.
                Assert.Equal(id.ToString(), monsters[(int)id].Name);
            }
        }

        [Fact]
        public void GachaNeverDrawsExcludedCards()
        {
            Harness.Fresh();
            AttackCardData attack = Database.Instance.GetData<AttackCardData>();
            Assert.Contains(15, attack.GatchaExcludedCards);
            // Two hundred random Diamond draws, none of which may return card 15. Because the
            // draws are random, a pass does not prove the exclusion.
            for (int i = 0; i < 200; i++)
            {
                Assert.NotEqual(15, attack.GetRandomCardID(CardRarity.Diamond));
            }
        }

        [Theory]
        [InlineData("1\tGap\t\tr\ti\tRed\tBronze\t10\tNONE\t0\t\tNONE\t0\t0\n")]
        [InlineData("0\tLower case\t\tr\ti\tred\tBronze\t10\tNONE\t0\t\tNONE\t0\t0\n")]
        public void CardTableRowsMustBeContiguousAndNamed(string row)
        {
            // The first row starts the IDs at 1 instead of 0; the second writes its element in
            // lower case. Reload must throw an ArgumentException or a subclass of it for either
            // row.
            Assert.ThrowsAny<ArgumentException>(() => new AttackCardData().Reload(new TextAsset(Header + row)));
        }

        /// <summary>
        /// Builds a GameObject with a Text holding text and a UILocalise holding key; the caller
        /// adds anything else it needs.
        /// </summary>
        private static GameObject Label(string text, string key)
        {
            GameObject go = new GameObject("Label");
            go.AddComponent<Text>().text = text;
            go.AddComponent<UILocalise>().Key = key;
            return go;
        }
    }
}
