/*
 * Chooses whichever of two configured aspect ratios lies closer to the base camera's real aspect,
 * and if that is the alternate ratio, copies the alternate camera's local transform onto the base
 * camera.
 */
using UnityEngine;

public class CameraAspectRatio : MonoBehaviour
{
    public Camera BaseCamera;
    public AspectRatio BaseCameraAspectRatio;
    public Camera AlternateCamera;
    public AspectRatio AlternateCameraAspectRatio;
    
    private void Awake()
    {
        float aspect = BaseCamera.aspect;
        float baseDiff = Mathf.Abs(BaseCameraAspectRatio.Value - aspect);
        float alternateDiff = Mathf.Abs(AlternateCameraAspectRatio.Value - aspect);
        
        // With 16:9 (1.778), 4:3 (1.333) and an actual aspect of 1.5, the alternate is nearer
        // (0.167 against 0.278), so it wins; a tie keeps the base camera.
        if (alternateDiff < baseDiff)
        {
            BaseCamera.transform.localPosition = AlternateCamera.transform.localPosition;
            BaseCamera.transform.localRotation = AlternateCamera.transform.localRotation;
            BaseCamera.transform.localScale = AlternateCamera.transform.localScale;
            Debug.Log("Changing camera to gameCam4x3");
        }
    }
}

[System.Serializable]
public class AspectRatio
{
    public int Width;
    public int Height;
    
    public AspectRatio(int w, int h)
    {
        Width = w;
        Height = h;
    }
    
    public float Value
    {
        // Float division, so 4 and 3 give 1.333 and not 1.
        get { return (float)Width / (float)Height; }
    }
}
