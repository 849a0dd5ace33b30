/*
 * Handles animation events for the megazone attack. The hit event advances the battle's current
 * event timeline and starts the monster's megazone end animation, the finish event notifies the
 * battle controller, and DeleteSelf destroys this object.
 */
using Data;
using UnityEngine;

public class MegazoneAnimEvents : AnimEvents
{
    public void TriggerHitAnimation()
    {
        GameContext context = GameContext.Instance;

        // Advance to next time line
        context.Controller.EventTimelineManager.AdvanceCurrentTimeline();

        // Trigger Final animation
        MonsterAnimation monsterAnimation = context.Monster.GetComponent<MonsterAnimation>();
        monsterAnimation.PlayMegazoneEnd();
    }

    public void OnAnimationFinished()
    {
        BattleController controller = GameContext.Instance.Controller;
        controller.OnMegazoneEffectFinished();
    }

    public void DeleteSelf()
    {
        Destroy(gameObject);
    }
}
