/*
 * Animates a renderer's material by stepping through UV rectangles, holding each one for its entry
 * in FrameTimes and wrapping to frame 0 after the last. FrameUVs must have an entry for every
 * index of FrameTimes.
 */
using UnityEngine;

public class FlipbookComponent : MonoBehaviour
{
    public float[] FrameTimes;
    public Rect[] FrameUVs;
    public int FrameTextureSize = 32;
    

    float frameTime;
    int currentFrame;

    void Awake()
    {
    }

    /// <summary>
    /// Unity also calls Reset when the component is added or reset in the editor; here it restarts
    /// at frame 0 and shows that frame.
    /// </summary>
    void Reset()
    {
        frameTime = 0;
        currentFrame = 0;
        SetFrame(currentFrame);
    }

    void Update()
    {
        if (FrameTimes.Length == 0)
        {
            return;
        }

        frameTime += Time.deltaTime;
        if(frameTime >= FrameTimes[currentFrame])
        {
            // The timer restarts at 0 instead of carrying the overshoot, so on long frames each
            // frame is held slightly longer.
            frameTime = 0;
            currentFrame++;
            SetFrame(currentFrame);

            if(currentFrame >= FrameTimes.Length)
            {   // Reached end of flipbook, start again
                Reset();
            }
        }
    }

    void SetFrame(int frame)
    {
        if(FrameTimes == null || GetComponent<Renderer>() == null || GetComponent<Renderer>().material == null)
        {
            return;
        }
        if(currentFrame >= FrameTimes.Length)
        {
            return;
        }
        float uLength = FrameUVs[frame].width;
        float vLength = FrameUVs[frame].height;

        // A rect with x 0.25, y 0, width 0.25 and height 1 gives offset (0.25, 0) and scale (0.25,
        // 1), showing the second quarter of the texture.
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(FrameUVs[frame].xMin, FrameUVs[frame].yMin);
        GetComponent<Renderer>().material.mainTextureScale = new Vector2(uLength, vLength);
    }

    public void ResetAnimation()
    {
        Reset();
    }
}
