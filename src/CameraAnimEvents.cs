/*
 * Animation event hooks that pass the finish of the camera's zoom-in and zoom-out on to the battle
 * controller.
 */
using UnityEngine;

/**
    Animation Events Functions for Camera Animation
*/
public class CameraAnimEvents : AnimEvents {

	public void OnCameraZoomInFinished()
    {
        GameContext.Instance.Controller.OnDynamicCameraZoomInFinished();
    }
    
    public void OnCameraZoomOutFinished()
    {
        GameContext.Instance.Controller.OnDynamicCameraZoomOutFinished();
    }
    
}
