/*
 * A play skill that enables a haste turn swap when the effect's user is the side not going first.
 */
using Data;
using UnityEngine;

public class HasteEffect : PlaySkillEffect
{
    public HasteEffect(Data.PlaySkillDefinition definition) : base(definition)
    {
    }


    public override bool ActivateEffect(BattleEffect effect, GameObject opposingCard)
    {
        // If I was the cause of this effect, swap turns
        if(effect.Effect == this)
        {
            GameContext context = GameContext.Instance;
            TurnController controller = context.Controller.TurnController;
            // The swap happens for the monster while the city leads, or for the city while the
            // monster leads. In every other case the method returns false.
            if(controller.IsCityFirst && effect.Context.User == context.Monster.GetComponent<TargetableComponent>())
            {
                controller.EnableHasteSwap();
                return true;
            }
            else if(controller.IsMonsterFirst && effect.Context.User == context.City.GetComponent<TargetableComponent>())
            {
                controller.EnableHasteSwap();
                return true;
            }
        }

        return false;
    }


    public static HasteEffect Create(EffectContext context, Data.PlaySkillDefinition definition)
    {
        return new HasteEffect(definition);
    }
}
