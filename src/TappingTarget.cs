/*
 * Overrides the press handler with an empty body, skipping base handling.
 */
using UnityEngine;

public class TappingTarget : InteractionTarget 
{
    public override void OnTouchDown()
    {
    }		
}
