using UnityEngine;

/**
   This class, which sits on the Element Clash prefab, controls the deletion of the
   Element Clash object when it has finished animating (or can delete on the next element comparison, 
   hence the "EnableDelete" flag, as opposed to the OnElementComparisonReset flag which would be
   triggered by each element comparison). 
*/
public class ElementClashAnimEvents : AnimEvents {
    
    public GameObject Parent;
    public System.Action OnElementClashAnimFinished;
    
    
    /** The reason why this flag is used is that, sometimes, the battle controller
        will determine that the animation seuqence is completed, in fact, before the animation
        is completed. Because other animation events are delayed, this element clash event may
        still be animating when it should have been killed. Because this element clash
        object overlaps other C4 effect animations, it may overlap the other one and spoil the
        animation. Hence, an explicit kill sequence identifies at which point this object should
        be forcefully removed.
    */
    public bool EnableDelete = true;
    
    /// <summary>
    /// Destroys the whole Parent object, not just this component. It does nothing while
    /// EnableDelete is false, so the controller decides when the clash may disappear.
    /// </summary>
    public void DeleteSelf()
    {
        if (EnableDelete)
        {
            Destroy(Parent);
        }
    }
    
    public void OnElementClashResetFinished()
    {
        if (OnElementClashAnimFinished != null)
        {
            OnElementClashAnimFinished();
        }
    }
    
    /// <summary>
    /// Tells the controller the element comparison is done. The reset-finished event that follows
    /// fires the optional callback.
    /// </summary>
    public void OnElementClashReset()
    {
        GameContext.Instance.Controller.OnElementalComparisonFinished();
    }
}
