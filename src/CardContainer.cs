/*
 * Provides the base for a paged view of attack and defense cards. AddAllCardsToContainer builds
 * CardInfo lists that subclasses populate, sort and spawn prefabs from. The type and selectable
 * flags change only through setters that call ContainerTypeChanged when a value actually differs.
 * Page navigation goes through the CurrentPage setter, which calls PopulateCards on each accepted
 * change, and UpdatePageUI derives button states and the label from m_currentPage and m_numPages.
 * Sorting uses CardInfoSort, which walks CardSortingOrder from highest to lowest priority against
 * card data fetched from the database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public abstract class CardContainer : MonoBehaviour
{
    [SerializeField]
    protected GameObject ContainerObject;

    [SerializeField]
    protected GameObject AttackCardPrefab;
    [SerializeField]
    protected GameObject DefenseCardPrefab;


    /// <summary>
    /// Bitmask of card places this container shows; CheckPrefabs tests it with IsAttack and
    /// IsDefense to decide whether a missing prefab is an error.
    /// </summary>
    [BitMask]
    [SerializeField]
    protected CardContainerType ContainerType;

    /// <summary>
    /// Compared and stored by the setters below; any change to it triggers ContainerTypeChanged
    /// just as a type change does.
    /// </summary>
    [BitMask]
    [SerializeField]
    protected CardContainerType SelectableCards;

    /// <summary>
    /// Bounds CurrentPage to 0 through m_numPages - 1, and is the total shown in PageDisplay.
    /// </summary>
    protected int m_numPages;
    protected int m_currentPage;
    
    // Container Page Changing Buttons
    public Button PreviousPageButton;
    public Button NextPageButton;
    public Button FirstPageButton;
    public Button LastPageButton;
    public Text PageDisplay;

    // Accessors
    protected int CardsPerPage = 12;
    /// <summary>
    /// The setter silently ignores values outside 0..m_numPages-1 and the current page itself, so
    /// PopulateCards runs only on a real change. For example, with 3 pages on page 2, setting 3
    /// does nothing, while setting 1 repopulates.
    /// </summary>
    public int CurrentPage
    {
        get { return m_currentPage; }
        set
        {
            if (value >= 0 &&
                value < m_numPages &&
                m_currentPage != value)
            {
                m_currentPage = value;
                PopulateCards();
            }
        }
    }

    protected Data.AttackCardData m_attackCardData;
    protected Data.DefenseCardData m_defenseCardData;



    /// <summary>
    /// Called whenever this container's type flags have changed
    /// </summary>
    public abstract void ContainerTypeChanged();

    /// <summary>
    /// Spawn the prefabs based on the configuration of this container
    /// </summary>
    public abstract void PopulateCards();

    public abstract void SortCards();

    /// <summary>
    /// Check if the prefabs are assigned correctly
    /// </summary>
    protected void CheckPrefabs()
    {
        // Each prefab is instantiated briefly so GetComponentInChildren can search its whole
        // hierarchy, and the copy is destroyed afterwards. Problems are only logged, never thrown,
        // so a misconfigured container keeps running.
        if (AttackCardPrefab != null)
        {
            GameObject go = GameObject.Instantiate(AttackCardPrefab);
            if (go.GetComponentInChildren<AttackCardPopulator>() == null)
            {
                Debug.LogError(string.Format("{0}'s ProfileCardContainer.AttackCardPrefab is required to have AttackCardPopulator component", gameObject.name));
            }
            if (go.GetComponentInChildren(typeof(IProfileCardChild)) == null)
            {
                Debug.LogError(string.Format("{0}'s ProfileCardContainer.AttackCardPrefab is required to have component that implements IProfileCardChild", gameObject.name));
            }
            GameObject.DestroyObject(go);
        }
        else
        {
            // A missing attack prefab is reported only when ContainerType includes an attack bit;
            // a defense-only container may leave it empty.
            if (ContainerType.IsAttack())
            {
                Debug.LogError(string.Format("{0}'s ProfileCardContainer.AttackCardPrefab is required to populate {1} type container", gameObject.name, ContainerType));
            }
        }
        if (DefenseCardPrefab != null)
        {
            GameObject go = GameObject.Instantiate(DefenseCardPrefab);
            // The defense prefab is checked for CardPopulator rather than AttackCardPopulator.
            if (go.GetComponentInChildren<CardPopulator>() == null)
            {
                Debug.LogError(string.Format("{0}'s ProfileCardContainer.DefenseCardPrefab is required to have CardPopulator component", gameObject.name));
            }
            if (go.GetComponentInChildren(typeof(IProfileCardChild)) == null)
            {
                Debug.LogError(string.Format("{0}'s ProfileCardContainer.DefenseCardPrefab is required to have component that implements IProfileCardChild", gameObject.name));
            }
            GameObject.DestroyObject(go);
        }
        else
        {
            if (ContainerType.IsDefense())
            {
                Debug.LogError(string.Format("{0}'s ProfileCardContainer.DefenseCardPrefab is required to populate {1} type container", gameObject.name, ContainerType));
            }
        }
    }

    /// <summary>
    /// Add all the cardIds from the CardList into the CardInfo container
    /// </summary>
    protected void AddAllCardsToContainer(List<CardInfo> container, ProfileCardList cardList, bool isAttackCard, bool isInDeck)
    {
        // With collection serialized into two different lists, still need to detect the new ones for the inventory tab
        if (!isInDeck)
        {
            // Remove both tests membership and takes one occurrence out of newList. If an id
            // appears twice in cardList but once in newList, only the first CardInfo built for it
            // is marked new.
            var newList = cardList.Collection.NewCards.CardList;

            foreach (int cardId in cardList)
            {
                // IsNew is true if the cardId exists in the NewCardList
                bool isCardIdNew = newList.Remove(cardId);

                CardInfo cardInfo = new CardInfo(cardId, isAttackCard, isInDeck, isCardIdNew, this);
                container.Add(cardInfo);
            }
        }
        // Deck cards are never marked as new
        else
        {
            foreach (int cardId in cardList)
            {
                container.Add(new CardInfo(cardId, isAttackCard, isInDeck, false, this));
            }
        }
    }

    // Accessors
    public CardContainerType GetContainerType()
    {
        return ContainerType;
    }

    /// <summary>
    /// Returning early on an equal value keeps ContainerTypeChanged from running for a no-op
    /// assignment.
    /// </summary>
    public void SetContainerType(CardContainerType type)
    {
        if (ContainerType == type)
            return;

        ContainerType = type;
        ContainerTypeChanged();
    }

    public void SetSelectableCards(CardContainerType selectable)
    {
        if (SelectableCards == selectable)
            return;

        SelectableCards = selectable;
        ContainerTypeChanged();
    }

    /// <summary>
    /// Sets both flags but calls ContainerTypeChanged at most once. Calling SetContainerType and
    /// SetSelectableCards in turn would fire it twice when both values differ.
    /// </summary>
    public void ChangeTypeAndSelectableCards(CardContainerType type, CardContainerType selectable)
    {
        if (ContainerType != type)
        {
            ContainerType = type;
            SelectableCards = selectable;
            ContainerTypeChanged();
        }
        else if (SelectableCards != selectable)
        {
            SelectableCards = selectable;
            ContainerTypeChanged();
        }
    }

    public abstract void SelectCard(GameObject card);
    public abstract void DeselectCard(GameObject card);

    // Page Functionality
    public void NextPage()
    {
        // Both steps go through the CurrentPage setter, so the bounds apply. PreviousPage on page
        // 0 asks for -1 and is ignored.
        CurrentPage++;
    }
    public void PreviousPage()
    {
        CurrentPage--;
    }
    public void FirstPage()
    {
        CurrentPage = 0;
    }
    public void LastPage()
    {
        // With zero pages the target is -1, which the setter rejects.
        CurrentPage = m_numPages - 1;
    }

    /// <summary>
    /// Each button is optional, but a button that is assigned must also carry ButtonDimChildren.
    /// For example, with 3 pages on page 0, Previous and First are disabled and dimmed, Next and
    /// Last are enabled, and the label reads "1 / 3".
    /// </summary>
    protected void UpdatePageUI()
    {
        if (PreviousPageButton != null)
        {
            var interactable = CurrentPage > 0;
            PreviousPageButton.interactable = interactable;
            PreviousPageButton.GetComponent<ButtonDimChildren>().SetChildrenDim(!interactable);
        }

        if (NextPageButton != null)
        {
            var interactable = CurrentPage < m_numPages - 1;
            NextPageButton.interactable = interactable;
            NextPageButton.GetComponent<ButtonDimChildren>().SetChildrenDim(!interactable);
        }

        if (FirstPageButton != null)
        {
            var interactable = CurrentPage > 0;
            FirstPageButton.interactable = interactable;
            FirstPageButton.GetComponent<ButtonDimChildren>().SetChildrenDim(!interactable);
        }

        if (LastPageButton != null)
        {
            var interactable = CurrentPage < m_numPages - 1;
            LastPageButton.interactable = interactable;
            LastPageButton.GetComponent<ButtonDimChildren>().SetChildrenDim(!interactable);
        }

        if (PageDisplay != null)
        {
            PageDisplay.text = string.Format("{0} / {1}", CurrentPage + 1, m_numPages);
        }
    }

    /// <summary>
    /// Chooses which comparison CompareCardsByOrder performs for one sort rule.
    /// </summary>
    public enum SortingParameter : int
    {
        CardId,
        Power,
        Element,
        Rarity,
        PlaySkill,
        HandSkill,
        Deck
    }

    /// <summary>
    /// One sort rule; ascending defaults to true, and false negates that rule's comparison result.
    /// </summary>
    public struct CardSort
    {
        public SortingParameter parameter;
        public bool ascending;

        public CardSort(SortingParameter parameter, bool ascending = true)
        {
            this.parameter = parameter;
            this.ascending = ascending;
        }
    }

    /// <summary>
    /// AddSort appends at the lowest priority, so rules must be added from most to least important.
    /// </summary>
    public void ClearSort()
    {
        CardSortingOrder.Clear();
    }

    public void AddSort(CardSort cardSort)
    {
        CardSortingOrder.Add(cardSort);
    }
    protected List<CardSort> CardSortingOrder = new List<CardSort>(); // Order of sort priority high -> low

    public class CardInfoSort : IComparer<CardInfo>
    {
        public List<CardSort> SortingOrderRules;
        private Data.AttackCardData m_attackCardData;
        private Data.DefenseCardData m_defenseCardData;

        /// <summary>
        /// Stores the list reference rather than a copy, so later ClearSort or AddSort calls on the
        /// same list change how this comparer orders cards.
        /// </summary>
        public CardInfoSort(List<CardSort> sortingOrderRules)
        {
            SortingOrderRules = sortingOrderRules;
            // The data tables are fetched once per comparer instead of on every comparison.
            m_attackCardData  = Data.Database.Instance.GetData<Data.AttackCardData>();
            m_defenseCardData = Data.Database.Instance.GetData<Data.DefenseCardData>();
        }

        /// <summary>
        /// Looks up each card's data in the attack or defense table by its side, then returns the
        /// first nonzero rule result. For example, with rules [Rarity ascending, Power descending],
        /// equal rarity and damages 5 and 8, Power gives -3, which is negated to 3, so a sorts
        /// after b. If every rule ties, the result is 0 and the sort algorithm decides.
        /// </summary>
        public int Compare(CardInfo a, CardInfo b)
        {
            Data.Card aCardData = null;
            Data.Card bCardData = null;
            if (a.IsAttackCard)
            {
                aCardData = m_attackCardData[a.CardId];
            }
            else
            {
                aCardData = m_defenseCardData[a.CardId];
            }
            if (b.IsAttackCard)
            {
                bCardData = m_attackCardData[b.CardId];
            }
            else
            {
                bCardData = m_defenseCardData[b.CardId];
            }

            foreach (var cardSort in SortingOrderRules)
            {
                var continueSort = CompareCardsByOrder(a, b, aCardData, bCardData, cardSort.parameter);
                if (continueSort != 0)
                    return cardSort.ascending ? continueSort : -continueSort;
            }

            // Undefined 
            return 0;
        }

        /// <summary>
        /// Compares cards
        ///  &lt; 0 if a should come before b
        ///  = 0 if a and b are the same
        ///  &gt; 0 if a should come after b
        /// </summary>
        int CompareCardsByOrder(CardInfo a, CardInfo b, Data.Card dataA, Data.Card dataB, SortingParameter order)
        {
            switch (order)
            {
                case SortingParameter.CardId:
                    {
                        // Attack cards come before defense cards whatever their ids; cards on the
                        // same side are ordered by id.
                        if (a.IsAttackCard && b.IsDefenseCard)
                        {
                            return -1;
                        }
                        if (a.IsDefenseCard && b.IsAttackCard)
                        {
                            return 1;
                        }
                        return a.CardId - b.CardId;
                    }
                case SortingParameter.Power:
                    {
                        return dataA.Damage - dataB.Damage;
                    }
                case SortingParameter.Element:
                    {
                        return (int)dataA.Element - (int)dataB.Element;
                    }
                case SortingParameter.Rarity:
                    {
                        return (int)dataA.Rarity - (int)dataB.Rarity;
                    }
                case SortingParameter.PlaySkill:
                    {
                        // Skill type decides first, and Parameter only breaks a tie, yielding -1
                        // or 1. For example, with equal types and parameters 2 and 5, the result
                        // is -1.
                        var value = (int)dataA.PlaySkill.Type - (int)dataB.PlaySkill.Type;
                        if (value == 0)
                        {
                            if (dataA.PlaySkill.Parameter < dataB.PlaySkill.Parameter)
                            {
                                return -1;
                            }
                            if (dataA.PlaySkill.Parameter > dataB.PlaySkill.Parameter)
                            {
                                return 1;
                            }
                        }
                        return value;
                    }
                case SortingParameter.HandSkill:
                    {
                        // Same scheme as PlaySkill, applied to the hand skill.
                        var value = (int)dataA.HandSkill.Type - (int)dataB.HandSkill.Type;
                        if (value == 0)
                        {
                            if (dataA.HandSkill.Parameter < dataB.HandSkill.Parameter)
                            {
                                return -1;
                            }
                            if (dataA.HandSkill.Parameter > dataB.HandSkill.Parameter)
                            {
                                return 1;
                            }
                        }
                        return value;
                    }
                case SortingParameter.Deck:
                    {
                        // Deck cards come before inventory cards; two cards in the same place give
                        // 0, so the next rule decides.
                        if (a.IsInDeck && b.IsInInventory)
                        {
                            return -1;
                        }
                        if (a.IsInInventory && b.IsInDeck)
                        {
                            return 1;
                        }
                        return 0;
                    }
                // Falls back to plain id difference, without the attack-before-defense split used
                // by CardId.
                default:
                    {
                        return a.CardId - b.CardId;
                    }
            }
        }


    }
}
