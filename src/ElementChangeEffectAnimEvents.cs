/*
 * Receives animation events for an element-change effect: the image-swap event redraws the
 * populator's element and damage, and the finish event destroys the given object when EnableDelete
 * is set, then runs the optional callback.
 */
using UnityEngine;

public class ElementChangeEffectAnimEvents : AnimEvents
{
    public bool EnableDelete = true;

    public CardPopulator Populator { get; set; }
    public System.Action OnEffectFinishedCallback { get; set; }

    public void OnEffectFinished(GameObject obj)
    {
        if(EnableDelete)
        {
            Object.Destroy(obj);
        }
        if(OnEffectFinishedCallback != null)
        {
            OnEffectFinishedCallback();
        }
    }

    public void OnEffectImageSwap()
    {
        if (Populator != null)
        {
            Populator.RefreshElement();
            Populator.RefreshDamage();
        }
    }
}
