/*
 * Shows an object while the attack or defense collection, chosen by IsAttack on each enable, has
 * new cards, updating whenever that collection's new-card count changes.
 */
using UnityEngine;
using Profile;

public class ShowIfNewCards : MonoBehaviour
{
    public GameObject GameObjectToShow;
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
        GameObjectToShow.SetActive(m_collection.NewCards.HasNewCards);
    }
}
