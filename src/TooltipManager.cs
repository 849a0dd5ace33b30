using UnityEngine;

/// <summary>
/// A UI Canvas based tooltip manager.
/// </summary>
public class TooltipManager : MonoBehaviour
{
    /// <summary>
    /// The root rectangle of the UI ... needed to repositiong Tooltips away from screen borders.
    /// </summary>
    public RectTransform Root;

    /// <summary>
    /// Creates a tooltip with the given template positioned relative to the given transform.
    /// </summary>
    public GameObject CreateTooltip(GameObject template, Transform locator)
    {
        // Creates a tooltip from a template placed at the locator, parents it under this manager,
        // fits it on screen and plays its show sound.
        GameObject tooltip = Object.Instantiate(template);
        // Parenting to the locator without keeping world position puts the tooltip at the
        // locator's position plus the template's offset.
        tooltip.transform.SetParent(locator, false); // to get displaced by the locator's offset
        // Reparenting with world position kept leaves it where the locator placed it.
        tooltip.transform.SetParent(this.transform, true); // to be in the right hierarchy and keep offset
        // Rotation and scale are reset so the locator's rotation and scale don't carry over.
        tooltip.transform.localRotation = Quaternion.identity;
        tooltip.transform.localScale = Vector3.one;

        // Templates must carry a Tooltip component; Manager must be set before Reposition, which
        // reads Manager.Root.
        Tooltip instance = tooltip.GetComponent<Tooltip>();
        instance.Manager = this;
        instance.Reposition();
        instance.Show();

        return tooltip;
    }

    /// <summary>
    /// Remove the given tooltip.
    /// </summary>
    public void RemoveTooltip(GameObject tooltip)
    {
        // Objects without a Tooltip are left as they are.
        Tooltip asTooltip = tooltip.GetComponent<Tooltip>();
        if(asTooltip != null)
        {
            asTooltip.Hide();
        }
    }
}
