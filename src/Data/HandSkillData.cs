/*
 * Loads hand-skill definitions from a tab-separated resource into a container indexed by skill
 * type. HandSkill.Create parses each row by reading the columns in a fixed order. The result is
 * stored at the slot given by its SkillType's integer value, so row order in the file doesn't
 * matter and a later row for the same type replaces an earlier one.
 */
namespace Data
{
    public class HandSkillData : EnumTypedDatabaseContainer<HandSkill, HandSkillType>
    {
        public HandSkillData()
        {
            TextResource = "Data/HandSkills";
        }

        public override void Load()
        {
        UnityEngine.TextAsset ttf = UnityEngine.Resources.Load(TextResource) as UnityEngine.TextAsset;

        TSVFileReader reader = new TSVFileReader(ttf.text, true);

            for (int i = 0; i < reader.NumRows; ++i)
            {
                HandSkill skill = HandSkill.Create(reader);
                Data[(int)skill.SkillType] = skill;
            }
        }
    }

    public class HandSkill
    {
        public HandSkill()
        {

        }

        /// <summary>
        /// All properties have private setters, so their values come only from Create.
        /// </summary>
        public HandSkillType SkillType { get; private set; }
        public string Image { get; private set; }
        public string ImageActivationAnimation { get; private set; }
        public string Resource { get; private set; }
        public float SkillParameter { get; private set; }
        public HandSkillTarget Target { get; private set; }
        public int DeckLimit { get; private set; }

        public string Name { get; private set; }
        public string AttackDescription { get; private set; }
        public string DefenseDescription { get; private set; }
        public string HandSkillParameterDescription { get; private set; }


        public static HandSkill Create(TSVFileReader reader)
        {
            HandSkill handSkill = new HandSkill();

            // Columns must appear in exactly this order. GetEnum throws ArgumentException when a
            // cell doesn't parse as a HandSkillType or HandSkillTarget.
            handSkill.SkillType = reader.GetEnum<HandSkillType>();
            handSkill.Image = reader.GetString();
            handSkill.ImageActivationAnimation = reader.GetString();
            handSkill.Resource = reader.GetString();
            handSkill.SkillParameter = reader.GetFloat();
            handSkill.Target = reader.GetEnum<HandSkillTarget>();
            handSkill.DeckLimit = reader.GetInt();
            handSkill.Name = reader.GetString();
            handSkill.AttackDescription = reader.GetString();
            handSkill.DefenseDescription = reader.GetString();
            handSkill.HandSkillParameterDescription = reader.GetString();

            return handSkill;
        }
    }
}
