/*
 * Animator state behaviour that starts a camera rumble when its state is entered. It ends the
 * rumble once Duration seconds of state updates have passed, calling a CityDefeatCameraEffects
 * component on the animator's object both times.
 */
using UnityEngine;

public class CityDefeatBehaviour : StateMachineBehaviour
{
    public float Duration;
    
    private float ElapsedTime { get; set; }

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var effects = animator.GetComponent<CityDefeatCameraEffects>();
        if(effects != null)
        {
            effects.StartRumble();
            // The countdown starts only when that component exists.
            this.ElapsedTime = this.Duration;
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // A Duration of zero or less means the countdown never runs, so EndRumble is never called
        // from here.
        if(this.ElapsedTime > 0)
        {
            this.ElapsedTime -= Time.deltaTime;
            if(this.ElapsedTime <= 0)
            {
                var effects = animator.GetComponent<CityDefeatCameraEffects>();
                if(effects != null)
                {
                    effects.EndRumble();
                }
            }
        }
    }
}
