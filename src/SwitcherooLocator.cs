using UnityEngine;

/// <summary>
/// Defines the destination and origin position of a Switcheroo location
/// </summary>
public class SwitcherooLocator : MonoBehaviour
{
    /// <summary>
    /// Damage label at this location; the position animation hides it and the damage animation
    /// shows it again.
    /// </summary>
    public GameObject DamageText;
}
