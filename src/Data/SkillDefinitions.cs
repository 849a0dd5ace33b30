/*
 * Holds plain mutable pairings of a skill type with a numeric parameter, and the hand-skill form
 * also carries a free string. Both are filled through their constructors and can be changed later
 * through public setters.
 */
using System;

namespace Data
{
    public class HandSkillDefinition
    {
        public HandSkillDefinition(HandSkillType type, float parameter, string data)
        {
            Type = type;
            Parameter = parameter;
            Data = data;
        }

        public HandSkillType Type { get; set; }
        public float Parameter { get; set; }
        public string Data { get; set; }
    }

    public class PlaySkillDefinition
    {

        /// <param name="type">The skill type</param>
        public PlaySkillDefinition(PlaySkillType type, float parameter)
        {
            Type = type;
            Parameter = parameter;
        }

        public PlaySkillType Type { get; set; }
        public float Parameter { get; set; }
    }
}
