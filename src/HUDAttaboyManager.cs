using UnityEngine;

/// <summary>
/// The HUD's attaboys: card names, damage and poison of each side, and interaction ratings.
/// </summary>
public class HUDAttaboyManager : MonoBehaviour
{
    /// <summary>Names of the chosen cards.</summary>
    public HUDCardNameAttaboys CardNameAttaboys;

    /// <summary>Damage the city takes.</summary>
    public HUDDamageAttaboys CityDamageAttaboys;

    /// <summary>Damage the monster takes.</summary>
    public HUDDamageAttaboys MonsterDamageAttaboys;

    /// <summary>Poison on the city.</summary>
    public HUDPoisonAttaboys CityPoisonAttaboys;

    /// <summary>Poison on the monster.</summary>
    public HUDPoisonAttaboys MonsterPoisonAttaboys;

    /// <summary>Interaction ratings.</summary>
    public HUDInteractionAttaboys InteractionAttaboys;
}
