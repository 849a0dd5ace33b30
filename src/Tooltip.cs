using UnityEngine;

/// <summary>
/// A basic tooltip class for UI tooltips.
/// </summary>
public class Tooltip : MonoBehaviour
{
    /// <summary>
    /// The Tooltip Manager that created this Tooltip
    /// </summary>
    public TooltipManager Manager { get; set; }

    /// <summary>
    /// The parent of any visible contents of this tooltip - used to determine if this tooltip is being displayed off screen
    /// </summary>
    public RectTransform Body;

    /// <summary>
    /// Optional parent of the badge -- if present, include this in the repositioning calculations
    /// </summary>
    public RectTransform LimitedEditionBadge;

    /// <summary>
    /// Must have an "outro" state whose end calls OnTooltipHidden, or hidden tooltips are never
    /// destroyed.
    /// </summary>
    public Animator Animator;

    /// <summary>
    /// Tilt angle - used to tilt away from screen edges
    /// </summary>
    public float TiltAngle = 3;

    /// <summary>
    /// Displays Tooltip
    /// </summary>
    public void Show()
    {
        // Only plays the sound; the intro animation is assumed to start from the Animator's
        // default state.
        PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/Cards/Tooltip Show");
    }

    /// <summary>
    /// What to do after Tooltip Animation
    /// </summary>
    public void OnTooltipShown()
    {
    }

    /// <summary>
    /// Removes and Destroys Tooltip
    /// </summary>
    public void Hide()
    {
        PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/Cards/Tooltip Hide");

        // Destruction is deferred to OnTooltipHidden so the outro can finish playing.
        Animator.Play("outro");
    }

    /// <summary>
    /// Destroy Tooltip after animation is complete
    /// </summary>
    public void OnTooltipHidden()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Shifts the body back inside the manager's root when it overhangs the left or right edge;
    /// vertical overflow is not corrected.
    /// </summary>
    public void Reposition()
    {
        // Dimensions are refreshed first so the bounds below measure the current screen size.
        InheritScreenDimensions inheritScreen = GetComponent<InheritScreenDimensions>();
        if(inheritScreen != null)
        {
            inheritScreen.RefreshDimensions();
        }

        // Both rectangles are in world space so their edges can be compared directly.
        Rect screenBounds = GetWorldRectangle(Manager.Root);
        Rect bodyBounds = GetWorldRectangle(Body);

        // is body too far on the right?
        if(bodyBounds.xMax > screenBounds.xMax)
        {
            // Negative amount, moving the body left by exactly the overhang.
            float adjustment = screenBounds.xMax - bodyBounds.xMax;
            // The move follows the tilted x axis, so the body slides along its tilt rather than
            // straight sideways.
            Vector3 tiltedMove = Quaternion.Euler(0, 0, TiltAngle) * Vector3.right * adjustment;
            this.Body.Translate(tiltedMove, Space.World);
            // The badge moves by the same vector so it stays attached to the body.
            if(LimitedEditionBadge != null)
            {
                this.LimitedEditionBadge.Translate(tiltedMove, Space.World);
            }
        }
        // is body too far on the left?
        if(bodyBounds.xMin < screenBounds.xMin)
        {
            // Positive amount, moving the body right by the overhang.
            float adjustment = screenBounds.xMin - bodyBounds.xMin;
            Vector3 tiltedMove = Quaternion.Euler(0, 0, TiltAngle) * Vector3.right * adjustment;
            this.Body.Translate(tiltedMove, Space.World);
            if (LimitedEditionBadge)
            {
                this.LimitedEditionBadge.Translate(tiltedMove, Space.World);
            }
        }
    }

    private Rect GetWorldRectangle(RectTransform tf)
    {
        // GetWorldCorners requires an array of exactly four elements.
        Vector3[] corners = new Vector3[4];
        tf.GetWorldCorners(corners);
        // The rect starts at zero, so the result always spans the world origin as well as the
        // corners.
        Rect worldBounds = new Rect();

        foreach(Vector3 worldCorner in corners)
        {
            worldBounds.xMin = Mathf.Min(worldBounds.xMin, worldCorner.x);
            worldBounds.xMax = Mathf.Max(worldBounds.xMax, worldCorner.x);
            worldBounds.yMin = Mathf.Min(worldBounds.yMin, worldCorner.y);
            worldBounds.yMax = Mathf.Max(worldBounds.yMax, worldCorner.y);
        }

        return worldBounds;
    }
}
