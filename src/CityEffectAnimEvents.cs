using UnityEngine;

public class CityEffectAnimEvents : AnimEvents 
{

    public bool EnableDelete = true;

    public void DeleteSelf()
    {
       // Clearing EnableDelete keeps the effect object alive after its animation event fires.
       if(this.EnableDelete)
       {
            // We need to lose the effect size after the animation has completed, because now it won't be visible in the final scene.
            GameObject.Destroy(this.gameObject);
        }
    }
}
