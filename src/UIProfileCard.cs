/*
 * Shows one card in the profile UI. SetCardInfo looks up the card's definition for its title, and
 * for a new card it hooks the hold gesture to ClearNewFlag. SetSelectable enables tap selection
 * only when both CanSelect and its argument are true; a false argument disables dragging and shows
 * the disabled graphic. Each tap flips IsSelected, notifies the card's container if one is set,
 * then raises OnSelected or OnDeselected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Holdable))]
public class UIProfileCard : MonoBehaviour, IProfileCardChild
{
	public Text CardTitle;
	public UnityEvent OnSelected;
	public UnityEvent OnDeselected;

	public bool IsSelected {get; private set;}

	[Tooltip("Object to set visible when card can't be selected")]
	public GameObject ShowDisabled;

	[Tooltip("User can tap on card to select")]
	public bool CanSelect;

	public bool Selectable;

	[System.NonSerialized]
	public CardInfo CardInfo;
	
	private void OnTapped()
	{
		if (IsSelected)
		{
			if (CardInfo != null && CardInfo.Container != null)
			{
				CardInfo.Container.DeselectCard(gameObject);
			}
			IsSelected = false;
			OnDeselected.Invoke();
		}
		else
		{
			if (CardInfo != null && CardInfo.Container != null)
			{
				CardInfo.Container.SelectCard(gameObject);
			}
			IsSelected = true;
			OnSelected.Invoke();
		}
	}

	public void SetCardInfo(CardInfo cardInfo)
	{
		CardInfo = cardInfo;

		Data.Card card = null;
		if (cardInfo.IsAttackCard)
		{
			card = Data.Database.Instance.GetData<Data.AttackCardData>()[cardInfo.CardId];
		}
		else
		{
			card = Data.Database.Instance.GetData<Data.DefenseCardData>()[cardInfo.CardId];
		}

		if (CardTitle != null)
		{
			CardTitle.text = card.Name;
		}

		if (cardInfo.IsNew)
		{
			Holdable holdable = GetComponent<Holdable>();

			// The listener is removed before it is added, so repeated SetCardInfo calls leave a
			// single listener.
			holdable.OnHeld.RemoveListener(ClearNewFlag);
			holdable.OnHeld.AddListener(ClearNewFlag);
		}
	}

	public void SetDisabledGraphic(bool doSet)
	{
		if (ShowDisabled != null)
		{
			ShowDisabled.SetActive(doSet);
		}

		Selectable = !doSet;
	}

	public void SetSelectable(bool canSelect)
	{
		if (CanSelect && canSelect)
		{
			Holdable holdable = GetComponent<Holdable>();

			holdable.OnTapped.RemoveListener(OnTapped);
			holdable.OnTapped.AddListener(OnTapped);
		}

		// Dragging is only ever switched off here; passing true does not re-enable CanDrag or
		// remove an existing tap listener.
		if (!canSelect)
		{
			Draggable draggable = GetComponent<Draggable>();
			
			if (draggable != null)
			{
				draggable.CanDrag = false;
			}
		}

		if (ShowDisabled != null)
		{
			SetDisabledGraphic(!canSelect);
		}
	}

	public void ClearNewFlag()
	{
		// Runs at most once per card. It marks the card seen in the profile and hides the new
		// badge if there is one.
		if (CardInfo.IsNew)
		{
			CardInfo.IsNew = false;

			if (CardInfo.IsAttackCard)
			{
				Profile.PlayerProfile.AttackCards.NewCards.FlagCardSeen(CardInfo.CardId);
			}
			else
			{
				Profile.PlayerProfile.DefenseCards.NewCards.FlagCardSeen(CardInfo.CardId);
			}

			CardPopulator populator = GetComponent<CardPopulator>();
			if (populator != null && populator.NewImage != null)
			{
				populator.NewImage.SetActive(false);
			}
		}
	}
}
