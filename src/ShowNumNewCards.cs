/*
 * Shows how many new cards the attack or defense collection holds, picked by IsAttack on each
 * enable, and refreshes when that collection's new-card count changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Profile;

[RequireComponent(typeof(Text))]
public class ShowNumNewCards : MonoBehaviour
{
    public bool IsAttack;

    ProfileCardCollection m_collection;

    void OnEnable()
    {
        m_collection = IsAttack ? PlayerProfile.AttackCards : PlayerProfile.DefenseCards;
        m_collection.OnNewCardCountChanged += Refresh;
        Refresh();
    }

    void OnDisable()
    {
        m_collection.OnNewCardCountChanged -= Refresh;
    }

    public void Refresh()
    {
        int numNewCards = m_collection.NewCards.NumberNewCards;
        string displayText = numNewCards.ToString();
        // Uses the same capping as the other badges: 0 gives an empty string and 10 or more gives
        // "9+".
        if (numNewCards > 9) displayText = "9+";
        else if (numNewCards == 0) displayText = string.Empty;

        gameObject.GetComponent<Text>().text = displayText;
    }
}
