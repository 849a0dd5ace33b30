/*
 * Handles a one-touch press only while enabled, then calls StopInput.
 */
using UnityEngine;

public class OneTouchTarget : InteractionTarget 
{
    public override void OnTouchDown()
    {
        if (enabled)
        {
            base.OnTouchDown();
            // pass through single stroke input
            Interaction.StopInput(true);
        }
    }
}
