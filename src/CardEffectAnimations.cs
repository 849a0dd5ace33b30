using UnityEngine;

/// <summary>
/// Effect animations of a card in battle: its hand skill icon, its damage attaboy and the
/// places where effects appear on it.
/// </summary>
public class CardEffectAnimations : MonoBehaviour
{
    /// <summary>Animator of the hand skill icon.</summary>
    public Animator HandSkillIcon;

    /// <summary>The card's damage attaboy.</summary>
    public CardAttaboys Attaboys;

    /// <summary>Where the switcheroo starts and ends on this card.</summary>
    public SwitcherooLocator SwitcherooLocator;

    /// <summary>Where element effects appear.</summary>
    public Transform ElementalLocator;

    /// <summary>Where the card's own effects appear.</summary>
    public Transform PrimaryLocator;

    /// <summary>The deck the card plays in.</summary>
    public GameDeck Deck { get; set; }

    /// <summary>
    /// Plays the damage attaboy set on Attaboys and shows the card's new damage.
    /// </summary>
    public void TriggerAttaboy()
    {
        if (Attaboys != null)
        {
            Attaboys.Play();
        }

        CardPopulator populator = GetComponent<CardPopulator>();
        if (populator != null)
        {
            populator.RefreshDamage();
        }
    }

    /// <summary>Creates a copy of the prefab at the element locator.</summary>
    public GameObject CreateAtElemental(GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }
        Transform parent = ElementalLocator != null ? ElementalLocator : transform;
        GameObject instance = (GameObject)Object.Instantiate(prefab);
        instance.transform.SetParent(parent, false);
        return instance;
    }

    /// <summary>Creates the resource at the card's own locator.</summary>
    public GameObject CreateAtPrimary(ResourcesObject resource)
    {
        Transform parent = PrimaryLocator != null ? PrimaryLocator : transform;
        return resource.Instantiate(parent);
    }
}
