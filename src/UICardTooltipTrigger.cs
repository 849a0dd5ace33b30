/*
 * On hold, shows a tooltip for the populator's card through the UICardTooltip found on the
 * UIRoot-tagged object in Awake; on release, hides it. A held tooltip is not recreated until it is
 * released.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Data;

public class UICardTooltipTrigger : MonoBehaviour
{
    public CardPopulator Populator;

    public Transform AboveLocator;

    public Transform BelowLocator;

    UICardTooltip Tooltip { get; set; }

    GameObject CurrentTooltip { get; set; }

    void Awake()
    {
        GameObject uiRoot = GameObject.FindGameObjectWithTag("UIRoot");
        if(uiRoot != null)
        {
            Tooltip = uiRoot.GetComponent<UICardTooltip>();
        }
    }

    public void OnHeld()
    {
        if(CurrentTooltip == null)
        {
            // Cards below world y 0 get the tooltip above, others below, e.g. y = -2 uses
            // AboveLocator.
            if(transform.position.y < 0)
            {
                CurrentTooltip = Tooltip.ShowTooltip(AboveLocator, true, Populator.Card);
            }
            else
            {
                CurrentTooltip = Tooltip.ShowTooltip(BelowLocator, false, Populator.Card);
            }
        }
    }

    public void OnReleased()
    {
        if(CurrentTooltip != null)
        {
            Tooltip.RemoveTooltip(CurrentTooltip);
            CurrentTooltip = null;
        }
    }
}
