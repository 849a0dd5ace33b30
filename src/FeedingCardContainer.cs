/*
 * Shows a paged grid of the player's cards for feeding to the monster. RefreshCardList collects
 * deck and inventory cards according to the ContainerType flags, sorts them and sizes the pages
 * from the grid layout. PopulateCards then builds one page, where only inventory cards are
 * selectable. FeedCard acts on the card held by Draggable.CurrentDraggable, asking for
 * confirmation for gold and diamond cards once NUF is completed. ConfirmFeedCard removes the card,
 * adds boosted exp to the monster, saves the profile and raises a cards-updated event. That event
 * runs Reset to rebuild the grid, and the page is then restored. The footer text alternates
 * between the milestone text and the feeding tip every five seconds.
 */
#pragma warning disable 108

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class FeedingCardContainer : CardContainer
{
	/// <summary>
	/// All cards of the current container type in sorted order. PopulateCards shows a
	/// CardsPerPage-sized slice of this list.
	/// </summary>
	[System.NonSerialized]
	public List<CardInfo> ContainerCards;
	public MonsterLevelUpRondel MonsterRondel;
	public FeedingLevelupController LevelupController;
	public ToggleCards CardSelectionToggle;
	public Text MilestoneCarrot;
	public ButtonTrigger ButtonTrigger;

	public GameObject ExpBoostTemplate;
	
	[SerializeField]
	protected GameObject OutlineCardPrefab;

	/// <summary>
	/// Pages remembered separately for the attack and defense sides, so switching sides returns
	/// each side to its last page.
	/// </summary>
	private int m_attackPage;
	private int m_defensePage;
	/// <summary>
	/// Cleared when a gold or diamond card asks for confirmation, so the confirmed second call to
	/// FeedCard goes straight through; CancelFeedCard or the feed itself (ConfirmFeedCard) sets it back.
	/// </summary>
	private bool m_allowConfirmation;


	/// <summary>
	/// Flips m_showFeedingTip in Update, choosing between the two cached strings below.
	/// </summary>
	private Timeout m_feedingTipTimeout;
	private string m_milestoneCarrotText;
	private string m_feedingTipText;
	private bool m_showFeedingTip;


	private void OnStart () {
	}

	void OnEnable()
	{
		m_attackPage = 0;
		m_defensePage = 0;
		m_allowConfirmation = true;

		// Opens on the defense side when there are no attack inventory cards to feed but there are
		// defense ones.
		if (Profile.PlayerProfile.AttackCards.Inventory.Count == 0 && Profile.PlayerProfile.DefenseCards.Inventory.Count > 0)
		{
			ContainerType = CardContainerType.DefenseInventory;
		}

		Reset();
		
		if (Profile.PlayerProfile.Monster != null)
		{
			// DoBeforeXPGain runs here so the rondel has a starting point before any feed.
			MonsterRondel.SetMonster(Profile.PlayerProfile.Monster, true);
			MonsterRondel.DoBeforeXPGain();
		}

		Profile.PlayerProfile.AttackCards.OnCardsUpdated += Reset;
		Profile.PlayerProfile.DefenseCards.OnCardsUpdated += Reset;

		m_feedingTipTimeout = new Timeout(5f);
	}

	void OnDisable()
	{
		Profile.PlayerProfile.AttackCards.OnCardsUpdated -= Reset;
		Profile.PlayerProfile.DefenseCards.OnCardsUpdated -= Reset;
	}

	void Update()
	{
		// On each expiry the timeout is saved again and the text switches to the other string.
		if (m_feedingTipTimeout.HasExpired())
		{
			m_feedingTipTimeout.SaveTime();
			m_showFeedingTip = !m_showFeedingTip;
			
			MilestoneCarrot.text = m_showFeedingTip ? m_feedingTipText : m_milestoneCarrotText;
		}
	}

	void Reset()
	{
		ContainerCards = new List<CardInfo>();

		m_attackCardData = Data.Database.Instance.GetData<Data.AttackCardData>();
		m_defenseCardData = Data.Database.Instance.GetData<Data.DefenseCardData>();

		int carrotsForNextMilestone = ExperienceUtility.LevelsPerMilestone; //assume next levelups every milestone on max level

		if (Profile.PlayerProfile.Monster != null &&
			Profile.PlayerProfile.Monster.Level < ExperienceUtility.LevelCap)
		{
			// Counts levels to the next milestone. For example, with 5 levels per milestone, level
			// 12 gives 5 - 2 = 3, and level 10 gives 5 - 0 = 5. The result is therefore never 0.
			carrotsForNextMilestone = ExperienceUtility.LevelsPerMilestone - Profile.PlayerProfile.Monster.Level % ExperienceUtility.LevelsPerMilestone;

			m_milestoneCarrotText = Data.Database.Instance.GetData<Data.StringTableData>().TranslateWithParameter("ID_CARROT_MILESTONE", carrotsForNextMilestone);

		}
		else
		{
			m_milestoneCarrotText = Data.Database.Instance.GetData<Data.StringTableData>().Translate("ID_MONSTER_MAX_LEVEL");
		}

		m_feedingTipText = Data.Database.Instance.GetData<Data.StringTableData>().Translate("ID_FEEDING_TIP");

		// Applies the current toggle state at once, instead of waiting for the next flip in
		// Update.
		MilestoneCarrot.text = m_showFeedingTip ? m_feedingTipText : m_milestoneCarrotText;
	

		// The sort list is cleared first, so each Reset starts from the same five keys rather than
		// adding to the earlier ones.
		ClearSort();
		AddSort(new CardSort(SortingParameter.Deck, false));
		AddSort(new CardSort(SortingParameter.Rarity, false));
		AddSort(new CardSort(SortingParameter.Element, true));
		AddSort(new CardSort(SortingParameter.Power, false));
		AddSort(new CardSort(SortingParameter.CardId, true));


		//find what page we're on, so it doesn't reset when we add/remove cards
		bool isAttack = ContainerType.IsAttack();

		//this is used as a flag to to ensure that ShowAttack/DefenseCards, recognises
		//that something's changed and doesn't just return straight away
		ContainerType = 0;

		// The side is taken from isAttack, which was read before ContainerType was zeroed.
		if (isAttack)
		{
			ShowAttackCards();
		}
		else
		{
			ShowDefenseCards();
		}
	}

	/// <summary>
	/// Tap selection has no effect in this container; feeding goes through the dragged card
	/// instead.
	/// </summary>
	public override void SelectCard(GameObject card)
	{
	}

	public override void DeselectCard(GameObject card)
	{
	}

	public override void ContainerTypeChanged()
	{
		// Must run before PopulateCards, which reads ContainerCards, CardsPerPage and
		// m_currentPage as set here.
		RefreshCardList();
		PopulateCards();
	}

	//custom containertypes for feeding - just always feed inventory cards
	public void ShowAttackCards()
	{
		if (CardSelectionToggle != null)
		{
			CardSelectionToggle.ShowA();
		}

		// Deck and inventory cards are both listed, but only inventory cards are selectable, so
		// deck cards show disabled.
		ChangeTypeAndSelectableCards(CardContainerType.AttackDeck | CardContainerType.AttackInventory, CardContainerType.AttackInventory);
	}

	public void ShowDefenseCards()
	{
		if (CardSelectionToggle != null)
		{
			CardSelectionToggle.ShowB();
		}

		ChangeTypeAndSelectableCards(CardContainerType.DefenseDeck | CardContainerType.DefenseInventory, CardContainerType.DefenseInventory);
	}

	public void DragCard()
	{
		MonsterRondel.RondelAnimator.SetBool("draggingCard", true);
	}

	public void DropCard()
	{
		MonsterRondel.RondelAnimator.SetBool("draggingCard", false);
	}

	public void FeedCard()
	{
		// Draggable.CurrentDraggable must be non-null here, since GetComponent is called on it.
		UIProfileCard cardDraggedOver = Draggable.CurrentDraggable.GetComponent<UIProfileCard>();
		if (!cardDraggedOver)
		{
			return;
		}

		CardInfo cardInfo = cardDraggedOver.CardInfo;

		
		Data.Database data = Data.Database.Instance;
		
		// The defense card is cast to Data.Card so that both branches of the conditional have the
		// same type.
		Data.Card card = cardInfo.IsAttackCard ? data.GetData<Data.AttackCardData>()[cardInfo.CardId] : (Data.Card)data.GetData<Data.DefenseCardData>()[cardInfo.CardId];

		// The first call for a gold or diamond card only opens the confirmation and returns. With
		// the flag now cleared, the next FeedCard call feeds the card.
		if (m_allowConfirmation && Profile.PlayerProfile.NUF.NUFCompleted)
		{
			if (card.Rarity == Data.CardRarity.Gold || card.Rarity == Data.CardRarity.Diamond)
			{
				//check with player that they really want to use a gold or superrare card
				m_allowConfirmation = false;
				ButtonTrigger.SetTrigger("feeding_confirmation.enter");
				MonsterRondel.RondelAnimator.SetBool("feedingConfirmation", true);
				return;
			}
		}

		ConfirmFeedCard();
		MonsterRondel.RondelAnimator.SetBool("feedingConfirmation", false);
	}

	public void ConfirmFeedCard()
	{
		// The flag is reset before the card check, so even a call with no card ends a pending
		// confirmation.
		m_allowConfirmation = true;

		//figure out what card
		UIProfileCard cardDraggedOver = Draggable.CurrentDraggable.GetComponent<UIProfileCard>();
		if (!cardDraggedOver)
		{
			return;
		}

		// Saved before InvokeCardsUpdated, whose Reset rebuilds the list and page count.
		int page = CurrentPage;

		CardInfo cardInfo = cardDraggedOver.CardInfo;
		
		// Called before AddExperience, with DoAfterXPGain called after it, so the rondel sees both
		// sides of the change.
		MonsterRondel.DoBeforeXPGain();

		int feedingExperience = 0;
		float expBoost = 1f;
		
		if (cardInfo.IsAttackCard)
		{
			Data.AttackCard card = m_attackCardData[cardInfo.CardId];
			AnalyticsManager.OnFeedCard(card, Profile.PlayerProfile.Monster);

			feedingExperience = ExperienceUtility.ExpForCard(card);
			expBoost = ExperienceUtility.ExpBoostForCard(card);
			
			Profile.PlayerProfile.AttackCards.Inventory.RemoveCard(cardInfo.CardId);

			if (cardInfo.IsNew)
			{
				Profile.PlayerProfile.AttackCards.NewCards.FlagCardSeen(cardInfo.CardId);
			}
		}
		else
		{
			Data.DefenseCard card = m_defenseCardData[cardInfo.CardId];
			AnalyticsManager.OnFeedCard(card, Profile.PlayerProfile.Monster);

			feedingExperience = ExperienceUtility.ExpForCard(card);
            expBoost = ExperienceUtility.ExpBoostForCard(card);
			
			Profile.PlayerProfile.DefenseCards.Inventory.RemoveCard(cardInfo.CardId);
			
			if (cardInfo.IsNew)
			{
				Profile.PlayerProfile.DefenseCards.NewCards.FlagCardSeen(cardInfo.CardId);
			}
		}
		
		// For example, 45 exp with a 1.5 boost is 67.5, which rounds to 68; a boost of 1 leaves
		// the exp unchanged.
		feedingExperience = Mathf.RoundToInt(feedingExperience * expBoost);

		// Requires Profile.PlayerProfile.Monster to be non-null; only OnEnable checks for null.
		Profile.PlayerProfile.Monster.AddExperience(feedingExperience);

		// Removes boost markers left by earlier feeds before a new one may be added below.
		foreach(Transform t in MonsterRondel.ExpBoostLocator)
		{
			Destroy(t.gameObject);
		}

		PersistentObjectComponent<AudioManager>.Instance.PlaySFX("MenuAudio:SFX/UI/Cards/Feed Card");

		MonsterRondel.RondelAnimator.SetBool("feeding", true);
		MonsterRondel.RondelAnimator.SetBool("draggingCard", false);
		MonsterRondel.DoAfterXPGain();
		
		if(expBoost > 1) {
			GameObject boost = (GameObject) Instantiate(ExpBoostTemplate);
			boost.transform.SetParent(MonsterRondel.ExpBoostLocator, false);
		}

		// Saves after the inventory and experience changes, before any level-up handling.
		Profile.PlayerProfile.Save();
		
		DestroyObject(cardDraggedOver.gameObject);

		//is this a levelup?
		if (PersistentObjectComponent<TemporaryRewards>.Instance.MonsterLevelData != null)
		{
			LevelupController.OnLevelUp();
		}

		bool isAttack = cardInfo.IsAttackCard;
		
		//Invoke CardsUpdated to re-populate cards
		if (isAttack)
		{
			Profile.PlayerProfile.AttackCards.InvokeCardsUpdated();
		}
		else
		{
			Profile.PlayerProfile.DefenseCards.InvokeCardsUpdated();
		}

		// Clamps when the feed shrank the page count. For example, with 13 cards, 12 per page and
		// the second page showing, feeding leaves 1 page, so CurrentPage becomes 0.
		if (page < m_numPages)
		{
			CurrentPage = page;
		}
		else
		{
			CurrentPage = m_numPages - 1;
		}
	}

	public void CancelFeedCard()
	{
		m_allowConfirmation = true;
		MonsterRondel.RondelAnimator.SetBool("feedingConfirmation", false);
		MonsterRondel.RondelAnimator.SetBool("feeding", false);
	}

	public void ExpGainComplete()
	{
		MonsterRondel.RondelAnimator.SetBool("feedingConfirmation", false);
		MonsterRondel.RondelAnimator.SetBool("feeding", false);
	}

	public void ClearCards()
	{
		for (int i = ContainerObject.transform.childCount - 1; i >= 0; --i)
		{
			DestroyObject(ContainerObject.transform.GetChild(i).gameObject);
		}
	}

	public void RefreshCardList()
	{
		ContainerCards.Clear();

		// Each flag bit set in ContainerType adds its card set, so one container type can combine
		// deck and inventory.
		if ((ContainerType & CardContainerType.AttackDeck) == CardContainerType.AttackDeck)
		{
			AddAllCardsToContainer(ContainerCards, Profile.PlayerProfile.AttackCards.Deck, true, true);
		}

		if ((ContainerType & CardContainerType.AttackInventory) == CardContainerType.AttackInventory)
		{
			AddAllCardsToContainer(ContainerCards, Profile.PlayerProfile.AttackCards.Inventory, true, false);
		}
		
		if ((ContainerType & CardContainerType.DefenseDeck) == CardContainerType.DefenseDeck)
		{
			AddAllCardsToContainer(ContainerCards, Profile.PlayerProfile.DefenseCards.Deck, false, true);
		}
		
		if ((ContainerType & CardContainerType.DefenseInventory) == CardContainerType.DefenseInventory)
		{
			AddAllCardsToContainer(ContainerCards, Profile.PlayerProfile.DefenseCards.Inventory, false, false);
		}
		
		
		RectTransform rect = ContainerObject.GetComponent<RectTransform>();
		float width = (int)rect.rect.width;
		float height = (int)rect.rect.height;

		
		GridLayoutGroup layout = ContainerObject.GetComponent<GridLayoutGroup>();
		// For example, a width of 900 with a 200 cell and 20 spacing gives 4 columns (900 / 220 =
		// 4.09, truncated).
		int columns = (int)(width/(layout.cellSize.x + layout.spacing.x));
		int rows = (int)(height/(layout.cellSize.y + layout.spacing.y));

		CardsPerPage = columns*rows;

		// The count is zero when the rect is smaller than one cell in either direction; 12 is used
		// instead.
		if (CardsPerPage == 0)
		{
			CardsPerPage = 12;
		}

		// Rounds up, so 13 cards at 12 per page gives 2 pages. With no cards, m_numPages is 0 and
		// the clamp below sets m_currentPage to -1.
		m_numPages = ContainerCards.Count / CardsPerPage;
		if (ContainerCards.Count % CardsPerPage > 0)
		{
			m_numPages++;
		}

		m_currentPage = ContainerType.IsAttack() ? m_attackPage : m_defensePage;
		if (m_currentPage >= m_numPages)
		{
			m_currentPage = m_numPages - 1;
		}

		SortCards();
	}

	public override void SortCards()
	{
		ContainerCards.Sort(new CardInfoSort(CardSortingOrder));
	}

	public override void PopulateCards()
	{
		PersistentObjectComponent<AudioManager>.Instance.PlaySFX("MenuAudio:SFX/UI/Cards/Page Populate");

		UpdatePageUI();
		
		ClearCards();
		
		int cardsToShow = CardsPerPage;
		int firstPosition = CurrentPage * CardsPerPage;
		int lastPosition = firstPosition + cardsToShow;
		
		// Shortens the last page. With 13 cards and 12 per page, page 1 starts at 12, lastPosition
		// 24 exceeds 12, and 1 card is shown.
		if (lastPosition > ContainerCards.Count - 1)
		{
			cardsToShow = ContainerCards.Count - firstPosition;
		}

		List<CardInfo> cardsToAdd = ContainerCards.GetRange(firstPosition, cardsToShow);


		// Stores the shown page for this side so that RefreshCardList can restore it.
		if (ContainerType.IsAttack())
		{
			m_attackPage = m_currentPage;
		}
		else
		{
			m_defensePage = m_currentPage;
		}
		
		foreach (CardInfo cardInfo in cardsToAdd)
		{
			GameObject cardUI = CardUtilities.CreateCardUI(cardInfo.CardId, cardInfo.IsAttackCard, AttackCardPrefab, DefenseCardPrefab, cardInfo, true);
			
			if (cardInfo.IsNew) //we've opened this pack and it has new cards in it
			{
				CardPopulator cardPopulator = cardUI.GetComponent<CardPopulator>();
				cardPopulator.NewImage.SetActive(true);
			}

			bool selectable = true;

			// A card is selectable only if its attack/defense side and its deck/inventory place
			// are both among SelectableCards.
			if (cardInfo.IsAttackCard && !SelectableCards.IsAttack())
			{
				selectable = false;
			}
			if (cardInfo.IsDefenseCard && !SelectableCards.IsDefense())
			{
				selectable = false;
			}
			if (cardInfo.IsInDeck && !SelectableCards.IsDeck())
			{
				selectable = false;
			}
			if (cardInfo.IsInInventory && !SelectableCards.IsInventory())
			{
				selectable = false;
			}


			UIProfileCard profileCard = cardUI.GetComponent<UIProfileCard>();

			profileCard.SetSelectable(selectable);
		
			Draggable draggable = cardUI.GetComponent<Draggable>();
			// Dragging toggles the rondel's draggingCard animation through DragCard and DropCard.
			draggable.OnDragStarted.AddListener(DragCard);
			draggable.OnDragStopped.AddListener(DropCard);

			cardUI.transform.SetParent(ContainerObject.transform, false);
		}

		// Fills the rest of the page with outline placeholders; for example, 1 card on a 12-slot
		// page adds 11 outlines.
		for (int i = cardsToAdd.Count; i < CardsPerPage; ++i)
		{
			GameObject outlineCard = (GameObject)Instantiate(OutlineCardPrefab);
			outlineCard.transform.SetParent(ContainerObject.transform, false);
		}
	}

	public void RefreshNewCards()
	{
	}
}
