/*
 * Holds a card object's play-skill BattleEffect and hand-skill effect for other components.
 */
using UnityEngine;

public class EffectContainer : MonoBehaviour
{
    public BattleEffect PlaySkill { get; set; }
    public HandSkillEffect HandSkill { get; set; }
}
