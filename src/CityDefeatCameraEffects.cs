/*
 * Switches the camera animator between a rumble state and an idle state, and does nothing when no
 * animator is assigned.
 */
using UnityEngine;

public class CityDefeatCameraEffects : MonoBehaviour
{
    public Animator CameraAnimator;

    public void StartRumble()
    {
        if(this.CameraAnimator != null)
        {
            this.CameraAnimator.Play("gameCam_camera_rumble01");
        }
    }

    public void EndRumble()
    {
        if(this.CameraAnimator != null)
        {
            this.CameraAnimator.Play("gameCam_camera_idle");
        }
    }
}
