/*
 * Collects the buttons of populated matchmaking entries and exposes them as trigger buttons,
 * instead of naming a single object to point at.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class NUFCallToActionSetupMatchmaking : NUFCallToAction
{
  //-----------------------------------------------
  // Fields
  //-----------------------------------------------
  private List<GameObject> m_triggerButtons = new List<GameObject>();
  
  //-----------------------------------------------
  // Overrides
  //-----------------------------------------------
  private void Awake()
  {
  }
  
  //-----------------------------------------------
  // Public Methods
  //-----------------------------------------------
  public void OnMatchMakingPopulated(List<UIMatchMakingEntry> matchmakingEntries)
  {
    // Cleared first so that each population replaces the previous set rather than adding to it.
    m_triggerButtons.Clear();
    
    foreach (UIMatchMakingEntry entry in matchmakingEntries)
    {
      // Only the first Button found in each entry is taken; entries without a Button add nothing.
      Button button = entry.GetComponentInChildren<Button>();
      if (button != null)
      {
        m_triggerButtons.Add(button.gameObject);
      }
    }
  }
  
  public override GameObject FindCallToAction(NUFBaseStepDefinition definition, NUFAction action)
  {
    // There is no single target here; progress comes through TriggerButtons instead.
    return null;
  }
  
  public override List<GameObject> TriggerButtons
  {
    // Returns the live list, so a later OnMatchMakingPopulated call changes what existing holders
    // of the list see.
    get { return m_triggerButtons; }
  }
}
