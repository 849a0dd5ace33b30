/*
 * Base for card types, holding the fields that every card row shares. Create fills an existing
 * instance by reading those fields in a fixed order. Subclasses such as AttackCard pass themselves
 * through Create and then read their own extra columns. IsLimitedEdition is not read from the data
 * and is set afterwards by the owning container.
 */
namespace Data
{
    public abstract class Card
    {
        #region Properties
        public int CardID
        {
            get;
            protected set;
        }

        public string Name
        {
            get;
            protected set;
        }

        public string Description
        {
            get;
            protected set;
        }

        public string Resource
        {
            get;
            protected set;
        }

        public string Image
        {
            get;
            protected set;
        }

        public Element Element
        {
            get;
            protected set;
        }

        public CardRarity Rarity
        {
            get;
            protected set;
        }

        public bool IsLimitedEdition
        { get; set; }

        public int Damage
        {
            get;
            protected set;
        }

        public HandSkillDefinition HandSkill
        {
            get;
            private set;
        }

        public PlaySkillDefinition PlaySkill
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// Column order is ID, name, description, resource, image, element, rarity and damage, then
        /// the hand skill's type, float and string, then the play skill's type and float.
        /// </summary>
        protected static Card Create(Card card, TSVFileReader reader)
        {
            card.CardID = reader.GetInt();
            card.Name = reader.GetString();
            card.Description = reader.GetString();
            card.Resource = reader.GetString();
            card.Image = reader.GetString();
            card.Element = reader.GetEnum<Element>();
            card.Rarity = reader.GetEnum<CardRarity>();
            card.Damage = reader.GetInt();
            card.HandSkill = new HandSkillDefinition(reader.GetEnum<HandSkillType>(), reader.GetFloat(), reader.GetString());
            card.PlaySkill = new PlaySkillDefinition(reader.GetEnum<PlaySkillType>(), reader.GetFloat());
            return card;
        }
    }
}
