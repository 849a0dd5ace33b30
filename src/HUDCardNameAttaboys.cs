using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the names of the cards the two sides chose, until the battle hides them.
/// </summary>
public class HUDCardNameAttaboys : MonoBehaviour
{
    /// <summary>Name of the monster's (attack) card.</summary>
    public Text AttackCardName;

    /// <summary>Name of the city's (defense) card.</summary>
    public Text DefenseCardName;

    /// <summary>
    /// Shows the name of the card on its side. A null card shows nothing.
    /// </summary>
    public void Show(GameObject card)
    {
        if (card == null)
        {
            return;
        }
        CardPopulator populator = card.GetComponent<CardPopulator>();
        if (populator == null || populator.Card == null)
        {
            return;
        }

        DefenseCardPopulator defense = populator as DefenseCardPopulator;
        // A stealthed card keeps its name hidden.
        if (defense != null && defense.Stealthed)
        {
            return;
        }

        Text label = populator.Card is Data.AttackCard ? AttackCardName : DefenseCardName;
        if (label != null)
        {
            label.SetText(populator.Card.Name);
            label.gameObject.SetActive(true);
        }
    }

    /// <summary>Hides both names.</summary>
    public void HideAll()
    {
        if (AttackCardName != null)
        {
            AttackCardName.gameObject.SetActive(false);
        }
        if (DefenseCardName != null)
        {
            DefenseCardName.gameObject.SetActive(false);
        }
    }
}
