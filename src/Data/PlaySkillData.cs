/*
 * Loads play-skill definitions from a tab-separated resource into a container indexed by
 * PlaySkillType, and adds an IsPoison test on that type. Rows go to the slot for their type's
 * integer value, so row order is free and a repeated type overwrites the earlier row.
 */
namespace Data
{
    public class PlaySkillData : EnumTypedDatabaseContainer<PlaySkill, PlaySkillType>
    {
        public PlaySkillData()
        {
            TextResource = "Data/PlaySkills";
        }

        public override void Load()
        {
            UnityEngine.TextAsset ttf = UnityEngine.Resources.Load(TextResource) as UnityEngine.TextAsset;

            TSVFileReader reader = new TSVFileReader(ttf.text, true);

            for (int i = 0; i < reader.NumRows; ++i)
            {
                PlaySkill skill = PlaySkill.Create(reader);
                Data[(int)skill.SkillType] = skill;
            }
        }
    }

    public class PlaySkill
    {
        public PlaySkill() { }

        /// <summary>
        /// Private setters leave Create as the only place these values are written.
        /// </summary>
        public PlaySkillType SkillType { get; private set; }
        public string Image { get; private set; }
        public string Resource { get; private set; }
        public float SkillParameter { get; private set; }
        public int DeckLimit { get; private set; }

        public string Name { get; private set; }
        public string AttackDescription { get; private set; }
        public string DefenseDescription { get; private set; }
        public string SkillParameterDescription { get; private set; }

        public static PlaySkill Create(TSVFileReader reader)
        {
            PlaySkill playSkill = new PlaySkill();

            // Columns must follow this exact order; a skill type name that isn't a member makes
            // GetEnum throw.
            playSkill.SkillType = reader.GetEnum<PlaySkillType>();
            playSkill.Image = reader.GetString();
            playSkill.Resource = reader.GetString();
            playSkill.SkillParameter = reader.GetFloat();
            playSkill.DeckLimit = reader.GetInt();
            playSkill.Name = reader.GetString();
            playSkill.AttackDescription = reader.GetString();
            playSkill.DefenseDescription = reader.GetString();
            playSkill.SkillParameterDescription = reader.GetString();

            return playSkill;
        }
    }
}

public static class SkillExtensions
{
    /// <summary>
    /// Returns true for the four colored poison types and false for every other PlaySkillType.
    /// </summary>
    public static bool IsPoison(this Data.PlaySkillType type)
    {
        switch (type)
        {
            case Data.PlaySkillType.PoisonBlue:
            case Data.PlaySkillType.PoisonRed:
            case Data.PlaySkillType.PoisonGreen:
            case Data.PlaySkillType.PoisonYellow:
                return true;
        }
        return false;
    }
}
