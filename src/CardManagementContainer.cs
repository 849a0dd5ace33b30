/*
 * Drives a deck-building screen. It loads the player's attack or defense cards into AllCards and
 * lets taps move cards in or out of the deck under size, skill-type and one-copy limits. It then
 * writes the result back to the profile. Reset rebuilds AllCards from the profile on enable and
 * whenever either profile collection reports an update. The IsInDeck flag on each entry is the
 * shared state that the count helpers, UpdateUI, Autobuild and SaveDeckToProfile all read.
 * PopulateCards turns the list into card objects for one deck page or a paged inventory grid,
 * padding empty slots with outlines.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using UnityEngine;
using UnityEngine.UI;

public class CardManagementContainer : CardContainer
{
	/// <summary>
	/// Copied from MaxDeckSize in Reset; the add checks, Autobuild, the counter colour, the Done
	/// button and the save gate all compare against it.
	/// </summary>
	private int m_cardLimit;
	
	public Text DeckCount;
	public Color DeckCountFull;
	public Color DeckCountNotFull;
	public ShowIfNewCards NewCardsMarker;
	public CardColorBarPlayer CardColorBar;
	public Button AutobuildButton;
	public Button DoneButton;

	/// <summary>
	/// Played as the UI audio pool name, a colon, then this value.
	/// </summary>
	[AudioEvent(true, false)]
	public string AddCardToDeckSFX;
	[AudioEvent(true, false)]
	public string RemoveCardFromDeckSFX;

	/// <summary>
	/// Placeholder object for empty slots: it is left where a removed deck card was, and it pads
	/// the deck to MaxDeckSize or an inventory page to CardsPerPage.
	/// </summary>
	[SerializeField]
	protected GameObject OutlineCardPrefab;

    /// <summary>
    /// Holds deck and inventory cards together; on save, each entry's IsInDeck flag decides which
    /// list it goes to.
    /// </summary>
    [System.NonSerialized]
	public List<CardInfo> AllCards;
	/// <summary>
	/// Inventory page to return to when the view switches back from the deck, which is always shown
	/// as page 0.
	/// </summary>
	private int m_inventoryPage;
	private bool m_canAutobuild;

	// Use this for initialization
	void Start ()
	{
	}
	
	/// <summary>
	/// Reset runs before the handlers are attached, and OnDisable detaches the same two, so a
	/// disabled screen stops rebuilding on profile changes.
	/// </summary>
	void OnEnable()
	{
		Reset();

		if ( DoneButton != null )
		{
			Animator doneAnimator = DoneButton.GetComponent<Animator>();
			if ( doneAnimator != null )
			{
				doneAnimator.SetBool ("CanBeDisabled", true);
			}
		}

		// if the deck changes, we need to reset
		Profile.PlayerProfile.AttackCards.OnCardsUpdated += Reset;
		Profile.PlayerProfile.DefenseCards.OnCardsUpdated += Reset;
	}

	void OnDisable()
	{
		Profile.PlayerProfile.AttackCards.OnCardsUpdated -= Reset;
		Profile.PlayerProfile.DefenseCards.OnCardsUpdated -= Reset;
	}

	/// <summary>
	/// A new list is built from the profile, so unsaved taps or an autobuild are lost whenever
	/// either collection reports an update.
	/// </summary>
	private void Reset()
	{
		AllCards = new List<CardInfo>();
		// Deck size limit used by every count check.
		m_cardLimit = Profile.PlayerProfile.MaxDeckSize;
		m_attackCardData = Database.Instance.GetData<AttackCardData>();
		m_defenseCardData = Database.Instance.GetData<DefenseCardData>();
		m_canAutobuild = true;

		AutobuildButton.GetComponent<Animator>().SetBool("CanBeDisabled", true);

		// Sort keys are added in this order, with card id last, before RefreshCardList, because
		// that method ends by sorting.
		ClearSort();
		AddSort(new CardSort(SortingParameter.Rarity, false));
		AddSort(new CardSort(SortingParameter.Element, true));
		AddSort(new CardSort(SortingParameter.Deck, true));
		AddSort(new CardSort(SortingParameter.Power, false));
		AddSort(new CardSort(SortingParameter.CardId, true));

		RefreshCardList();
		ShowCardsDeck();
		PopulateCards();
	}

	/// <summary>
	/// Selecting and deselecting both toggle the card, so the direction depends only on its current
	/// IsInDeck flag.
	/// </summary>
	public override void SelectCard (GameObject card)
	{
		TapCard(card);
	}
	public override void DeselectCard (GameObject card)
	{
		TapCard(card);
	}

	/// <summary>
	/// In the deck view a tap on a deck card hides it, and an outline takes its sibling index so
	/// the grid keeps its layout. In the inventory view, deck cards are shown greyed and a tap
	/// takes them out. Other cards are added only after the limit checks below. Each change plays a
	/// sound and reports the equip or unequip to analytics.
	/// </summary>
	public void TapCard(GameObject card)
	{
		UIProfileCard uiCard = card.GetComponent<UIProfileCard>();
		CardInfo cardInfo = uiCard.CardInfo;
		m_canAutobuild = true;

		if ( SelectableCards.IsDeck() ) // in deck, remove card.
		{
			if ( cardInfo.IsInDeck )
			{
				PersistentObjectComponent<AudioManager>.Instance.PlaySFX(Database.Instance.Constants.AudioPool.UIAudio + ":" + RemoveCardFromDeckSFX);
				cardInfo.IsInDeck = false;

				int index = card.transform.GetSiblingIndex();
				GameObject outline = Instantiate(OutlineCardPrefab) as GameObject;
				outline.transform.SetParent(ContainerObject.transform, false);
				outline.transform.SetSiblingIndex(index);

				card.SetActive(false);
				
				// Send analytics.
				if ( cardInfo.IsAttackCard )
				{
					AnalyticsManager.OnCardUnequipped(m_attackCardData[cardInfo.CardId]);
				}
				else
				{
					AnalyticsManager.OnCardUnequipped(m_defenseCardData[cardInfo.CardId]);
				}
			}
			else
			{
				// Puts the card back in the deck without the limit checks that the inventory path
				// runs.
				PersistentObjectComponent<AudioManager>.Instance.PlaySFX(Database.Instance.Constants.AudioPool.UIAudio + ":" + AddCardToDeckSFX);
				cardInfo.IsInDeck = true;

				uiCard.SetDisabledGraphic(false);
				
				// Send analytics.
				if ( cardInfo.IsAttackCard )
				{
					AnalyticsManager.OnCardEquipped(m_attackCardData[cardInfo.CardId]);
				}
				else
				{
					AnalyticsManager.OnCardEquipped(m_defenseCardData[cardInfo.CardId]);
				}
			}
		}
		else // add card
		{
			if (cardInfo.IsInDeck)
			{
				PersistentObjectComponent<AudioManager>.Instance.PlaySFX(Database.Instance.Constants.AudioPool.UIAudio + ":" + RemoveCardFromDeckSFX);
				cardInfo.IsInDeck = false;
				uiCard.SetDisabledGraphic(false);
				
				// Send analytics.
				if ( cardInfo.IsAttackCard )
				{
					AnalyticsManager.OnCardUnequipped(m_attackCardData[cardInfo.CardId]);
				}
				else
				{
					AnalyticsManager.OnCardUnequipped(m_defenseCardData[cardInfo.CardId]);
				}
			}
			else
			{
				// The checks run in order, and the first failure shows its popup and returns
				// before UpdateUI, leaving the card unchanged. With a limit of 20 and 20 cards
				// flagged, the deck-full popup wins even if a skill limit is also hit.
				Card data = GetCard(cardInfo);
				PlaySkillData playSkillDB = Database.Instance.GetData<PlaySkillData>();
				// Hand-skill data here comes from the profile's equipped hand skills, while
				// Autobuild reads HandSkillData from the database.
				HandSkillData handSkillDB = Profile.PlayerProfile.EquippedHandSkillsLookup;
				PlaySkill playSkillData = playSkillDB[data.PlaySkill.Type];
				HandSkill handSkillData = null;

				if ( data.HandSkill != null )
				{
					handSkillData = handSkillDB[data.HandSkill.Type];
				}

				// avoid having more than max cards in the deck.
				if (GetNumDeckCards() >= m_cardLimit)
				{
					PopupHandler.ShowErrorMessage(ErrorType.GameDeckFull);
					return;
				}
				// Too many cards of this play skill type in deck
				else if (playSkillData.DeckLimit > 0 && GetNumDeckCardsWithPlaySkill(data.PlaySkill.Type) >= playSkillData.DeckLimit)
				{
					// A DeckLimit of zero or less means the type is unlimited. With a limit of 2
					// and two matching cards already in the deck, a third is refused, and the
					// popup shows the limit and the translated skill name.
					StringTableData stringTable = Database.Instance.GetData<StringTableData>();
					PopupHandler.ShowErrorMessageParams(ErrorType.GameTooManyCardsOfType, playSkillData.DeckLimit, stringTable.Translate(playSkillData.Name));
					return;
				}
				// Too many cards of this hand skill type in deck
				else if (handSkillData != null && handSkillData.DeckLimit > 0 && GetNumDeckCardsWithHandSkill(data.HandSkill.Type) >= handSkillData.DeckLimit)
				{
					// Same rule for hand skills; cards without a hand skill skip this check.
					StringTableData stringTable = Database.Instance.GetData<StringTableData>();
					PopupHandler.ShowErrorMessageParams(ErrorType.GameTooManyCardsOfType, handSkillData.DeckLimit, stringTable.Translate(handSkillData.Name));
					return;
				}
				else
				{
					// Only one copy of a card id may be in the deck; any flagged entry with the
					// same id blocks the add.
					int numCards = 0;
					foreach(CardInfo info in AllCards)
					{
						if (info.IsInDeck && info.CardId == cardInfo.CardId)
						{
							numCards++;
						}
					}

					if (numCards < 1)
					{
						PersistentObjectComponent<AudioManager>.Instance.PlaySFX(Database.Instance.Constants.AudioPool.UIAudio + ":" + AddCardToDeckSFX);
						cardInfo.IsInDeck = true;
						// In the inventory view the disabled graphic marks a card already in the
						// deck; adding the card also clears its new flag.
						uiCard.SetDisabledGraphic(true);
						uiCard.ClearNewFlag();
						
						// Send analytics.
						if ( cardInfo.IsAttackCard )
						{
							AnalyticsManager.OnCardEquipped(m_attackCardData[cardInfo.CardId]);
						}
						else
						{
							AnalyticsManager.OnCardEquipped(m_defenseCardData[cardInfo.CardId]);
						}
					}
					else
					{
						PopupHandler.ShowErrorMessage(ErrorType.GameTooManyCardInstances);
					}
				}
			}
		}
		
		UpdateUI();
	}
	
	public void DeselectAllCards()
    {
		for ( int i = 0; i < ContainerObject.transform.childCount; ++i )
		{
			ContainerObject.transform.GetChild(i).GetComponent<Toggle>().isOn = false;
		}
	}

	/// <summary>
	/// The attack or defense table is chosen by the card's own flag and indexed by its id.
	/// </summary>
	public Card GetCard(CardInfo cardInfo)
	{
		if (cardInfo.IsAttackCard == true)
		{
			return m_attackCardData[cardInfo.CardId];
		}
		else
		{
			return m_defenseCardData[cardInfo.CardId];
		}
	}
	
	public void ClearCards()
	{
		// Destroy takes effect at the end of the frame, so the children are also detached at once,
		// which empties the container before new cards are parented.
		foreach ( Transform child in ContainerObject.transform )
		{
			GameObject.DestroyObject(child.gameObject);
		}
		ContainerObject.transform.DetachChildren();
	}
	
	/// <summary>
	/// Each deck or inventory flag set on ContainerType adds that profile list, so a combined type
	/// loads several lists into AllCards.
	/// </summary>
	public void RefreshCardList()
	{
		AllCards.Clear();
		
		if ( (ContainerType & CardContainerType.AttackDeck) == CardContainerType.AttackDeck )
		{
			AddAllCardsToContainer(AllCards, Profile.PlayerProfile.AttackCards.Deck, true, true);
		}

		if ( (ContainerType & CardContainerType.AttackInventory) == CardContainerType.AttackInventory )
		{
			AddAllCardsToContainer(AllCards, Profile.PlayerProfile.AttackCards.Inventory, true, false);
		}

		if ( (ContainerType & CardContainerType.DefenseDeck) == CardContainerType.DefenseDeck )
		{
			AddAllCardsToContainer(AllCards, Profile.PlayerProfile.DefenseCards.Deck, false, true);
		}
		
		if ( (ContainerType & CardContainerType.DefenseInventory) == CardContainerType.DefenseInventory )
		{
			AddAllCardsToContainer(AllCards, Profile.PlayerProfile.DefenseCards.Inventory, false, false);
		}
		
		// determine the number of cards per page based on the tableau width and height and the height of each card
		RectTransform rectTransform = ContainerObject.GetComponent<RectTransform>();
		// Sizes are truncated to whole units, then page capacity is whole columns times whole
		// rows. A 800x600 rect with 150x200 cells and 10 spacing gives 800/160 = 5 columns and
		// 600/210 = 2 rows, so 10 per page; 23 cards then make 3 pages.
		float cWidth = (int) rectTransform.rect.width;
		float cHeight = (int) rectTransform.rect.height;
		
		GridLayoutGroup glg = ContainerObject.GetComponent<GridLayoutGroup>();
		float colDivider = glg.cellSize.x + glg.spacing.x;
		float rowDivider = glg.cellSize.y + glg.spacing.y;
		int maxCols = (int)(cWidth / colDivider);
		int maxRows = (int)(cHeight / rowDivider);
		CardsPerPage = maxCols * maxRows;
		// A rect smaller than one cell in either direction gives zero, which would divide by zero
		// below, so 12 is used.
		if (CardsPerPage == 0)
		{
			CardsPerPage = 12;
		}
		
		m_numPages = AllCards.Count / CardsPerPage;
		if (AllCards.Count % CardsPerPage > 0)
		{
			m_numPages++;
		}
		
		CurrentPage = 0;
		SortCards();
	}

	/// <summary>
	/// Moving to the deck view stores the inventory page and shows page 0; moving back restores the
	/// stored page.
	/// </summary>
	public override void ContainerTypeChanged ()
	{
		if ( SelectableCards.IsDeck() )
		{
			m_inventoryPage = m_currentPage;
			m_currentPage = 0;
		}
		else
		{
			m_currentPage = m_inventoryPage;
		}

		PopulateCards();
	}

	public override void SortCards()
	{
		AllCards.Sort(new CardInfoSort(CardSortingOrder));
	}

	/// <summary>
	/// Rebuilds every child from AllCards. The deck view lists all flagged cards on one
	/// fixed-column page. The inventory view shows a CardsPerPage slice in a flexible grid.
	/// </summary>
	public override void PopulateCards()
	{
		PersistentObjectComponent<AudioManager>.Instance.PlaySFX("UIAudio:SFX/UI/Cards/Page Populate");

		ClearCards();
		
		List<CardInfo> cardsInPage = new List<CardInfo>();

		if ( SelectableCards.IsDeck() ) // show all cards in the deck.
		{
			ContainerObject.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedColumnCount;
			foreach ( CardInfo info in AllCards )
			{
				if ( info.IsInDeck )
				{
					cardsInPage.Add(info);
				}
			}

			// only one page for deck.
			m_currentPage = 0;
			m_numPages = 1;
		}
		else
		{
			ContainerObject.GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.Flexible;

			// remember where we are in the inventory
			m_inventoryPage = m_currentPage;

			// On page 2 with 10 per page and 23 cards, start is 20 and end is 30, past the last
			// index 22, so the range shrinks to 3 cards and 7 outlines fill the rest.
			int numCards = CardsPerPage;
			int startCardIndex = CurrentPage*CardsPerPage;
			int endCardIndex = startCardIndex+numCards;		
			if ( endCardIndex > AllCards.Count - 1 )
			{
				numCards = AllCards.Count - startCardIndex;
			}
			
			// select this subset of cards for display
			cardsInPage = AllCards.GetRange(startCardIndex, numCards);

			// determine how many pages of cards there are
			m_numPages = AllCards.Count / CardsPerPage;
			if (AllCards.Count % CardsPerPage > 0)
			{
				m_numPages++;
			}

			// page-fix in case previous pages had less cards.
			if (m_currentPage > m_numPages)
			{
				m_currentPage = m_numPages - 1;
			}
		}

		UpdatePageUI();
		
		foreach ( CardInfo info in cardsInPage )
		{
			GameObject card = CardUtilities.CreateCardUI(info.CardId, info.IsAttackCard, AttackCardPrefab, DefenseCardPrefab, info, true);
			if (info.IsNew)
			{
				CardPopulator cardPopulator = card.GetComponent<CardPopulator>();
				cardPopulator.NewImage.SetActive(true);
			}

			UIProfileCard uiCard = card.GetComponent<UIProfileCard>();
			uiCard.SetSelectable(true);
			// A card is greyed only in the inventory view, and only when it is already in the
			// deck.
			if ( SelectableCards.IsDeck() )
			{
				uiCard.SetDisabledGraphic(false);
			}
			else if (info.IsInDeck)
			{
				uiCard.SetDisabledGraphic(true);
			}
			else
			{
				uiCard.SetDisabledGraphic(false);
			}
			card.transform.SetParent(ContainerObject.transform, false);
		}
		
		// add an empty outline or two for decks.
		if ( SelectableCards.IsDeck() )
		{
			// Pads up to MaxDeckSize so empty slots show; 17 deck cards with a size of 20 add 3
			// outlines.
			for ( int i = GetNumDeckCards(); i < Profile.PlayerProfile.MaxDeckSize; ++i )
			{
				GameObject card = Instantiate(OutlineCardPrefab) as GameObject;
				card.transform.SetParent(ContainerObject.transform, false);
			}
		}
		else // add an empty outline or two to fill up the content window width for inventory pages.
		{
			for ( int i = cardsInPage.Count; i < CardsPerPage; ++i )
			{
				GameObject card = Instantiate(OutlineCardPrefab) as GameObject;
				card.transform.SetParent(ContainerObject.transform, false);
			}
		}
		
		UpdateUI();
	}
	
	
	/// <summary>
	/// Each call makes a linear pass over AllCards, counting flagged cards with the given play
	/// skill.
	/// </summary>
	private int GetNumDeckCardsWithPlaySkill(PlaySkillType skillType)
	{
		int numSkills = 0;
		foreach ( CardInfo info in AllCards )
		{
			Card data = GetCard(info);
			if (info.IsInDeck && data.PlaySkill.Type == skillType)
			{
				numSkills++;
			}
		}
		
		return numSkills;
	}

	/// <summary>
	/// Cards without a hand skill never count.
	/// </summary>
	private int GetNumDeckCardsWithHandSkill(HandSkillType skillType)
	{
		int numSkills = 0;
		foreach (CardInfo info in AllCards)
		{
			Card data = GetCard(info);
			if (info.IsInDeck && data.HandSkill != null && data.HandSkill.Type == skillType)
			{
				numSkills++;
			}
		}

		return numSkills;
	}

	private int GetNumDeckCards()
	{
		int numCards = 0;
		foreach ( CardInfo info in AllCards )
		{
			if ( info.IsInDeck )
			{
				numCards++;
			}
		}
		
		return numCards;
	}
	
	/// <summary>
	/// The counter takes the full colour only at exactly m_cardLimit, while the Done button is
	/// enabled once the count reaches the limit.
	/// </summary>
	private void UpdateUI()
	{
		int cardsInDeck = GetNumDeckCards();
		if (cardsInDeck == m_cardLimit)
		{
			DeckCount.color = DeckCountFull;
		}
		else
		{
			DeckCount.color = DeckCountNotFull;
		}
		
		// The limit is shown as MaxDeckSize, not m_cardLimit.
		DeckCount.text = string.Format("{0}/{1}", cardsInDeck, Profile.PlayerProfile.MaxDeckSize);

		// refresh card color bar
		List<int> selectedCards = new List<int>();
		foreach ( CardInfo info in AllCards )
		{
			if ( info.IsInDeck )
			{
				selectedCards.Add(info.CardId);
			}
		}

		// The colour bar is optional and receives the ids of all flagged cards.
		if ( CardColorBar != null )
		{
			CardColorBar.ManualRefresh( selectedCards );
		}

		bool deckIsFull = (GetNumDeckCards() >= m_cardLimit) ? true : false;
		if (DoneButton != null)
		{
			DoneButton.interactable = deckIsFull;
		}
		if (AutobuildButton != null)
		{
			AutobuildButton.interactable = m_canAutobuild;
			AutobuildButton.interactable = true;
		}
	}
	
	public void ShowCardsDeck()
	{
		if ( SelectableCards.IsAttack() )
		{
			SetSelectableCards(CardContainerType.AttackDeck);
		}
		else
		{
			SetSelectableCards(CardContainerType.DefenseDeck);
		}
	}
	
	public void ShowCardsAll()
	{
		if ( SelectableCards.IsAttack() )
		{
			SetSelectableCards(CardContainerType.AttackInventory);
		}
		else
		{
			SetSelectableCards(CardContainerType.DefenseInventory);
		}
	}

	/// <summary>
	/// Replaces the whole selection greedily by walking a copy of AllCards sorted by power, then
	/// rarity, which leaves AllCards in its display order. A card is taken if fewer than
	/// m_cardLimit are chosen, its id is not yet chosen, and its play and hand skill counts are
	/// under their nonzero limits. Every other card is flagged out.
	/// </summary>
	public void Autobuild()
	{
		AnalyticsManager.OnAutoBuildDeck(ContainerType.IsAttack());
		
		m_canAutobuild = false;
		
		List<CardSort> sortRule = new List<CardSort>();
		sortRule.Add( new CardSort(SortingParameter.Power, false) );
		sortRule.Add( new CardSort(SortingParameter.Rarity, false) );

		List<CardInfo> sortedCards = new List<CardInfo>(AllCards);
		sortedCards.Sort( new CardInfoSort(sortRule) );
		
		int selections = 0;
		
		Dictionary<int, int> selectedInstances = new Dictionary<int, int>();
		
		// A counter exists for every enum value up front, so the indexing below never meets a
		// missing key.
		Dictionary<PlaySkillType, int> skillCount = new Dictionary<PlaySkillType, int>();
		foreach ( var playSkillType in System.Enum.GetValues(typeof(PlaySkillType)) )
		{
			skillCount[(PlaySkillType)playSkillType] = 0;
		}

		Dictionary<HandSkillType, int> handSkillCount = new Dictionary<HandSkillType, int>();
		foreach (var handSkillType in System.Enum.GetValues(typeof(HandSkillType)))
		{
			handSkillCount[(HandSkillType)handSkillType] = 0;
		}

		PlaySkillData playSkillDB = Database.Instance.GetData<PlaySkillData>();
		HandSkillData handSkillDB = Database.Instance.GetData<HandSkillData>();

		for (int i = 0; i < sortedCards.Count; ++i)
		{
			CardInfo cardInfo = sortedCards[i];
			if (selections < m_cardLimit)
			{
				// maintain card count per card.
				if (selectedInstances.ContainsKey(cardInfo.CardId) == false)
				{
					selectedInstances[cardInfo.CardId] = 0;
				}

				Card cardData = GetCard(cardInfo);
				PlaySkill playSkillData = playSkillDB[cardData.PlaySkill.Type];
				HandSkill handSkillData = null;

				if ( cardData.HandSkill != null )
				{
					handSkillData = handSkillDB[cardData.HandSkill.Type];
				}

				// avoid having duplicate cards
				if ( (selectedInstances[cardInfo.CardId] >= 1)
					|| ( playSkillData.DeckLimit > 0 && skillCount[cardData.PlaySkill.Type] >= playSkillData.DeckLimit )
					|| ( handSkillData != null && handSkillData.DeckLimit > 0 && handSkillCount[cardData.HandSkill.Type] >= handSkillData.DeckLimit ) )
				{
					// With a play-skill limit of 3, a fourth card of that type is left out even if
					// it outranks later cards, and the walk goes on to those later cards.
					cardInfo.IsInDeck = false;
				}
				else
				{
					skillCount[cardData.PlaySkill.Type]++;
					if (cardData.HandSkill != null)
					{
						handSkillCount[cardData.HandSkill.Type]++;
					}
					
					cardInfo.IsInDeck = true;
					selectedInstances[cardInfo.CardId]++;
					selections++;

					// Choosing a new card clears its new flag and records it as seen in the
					// matching profile collection.
					if (cardInfo.IsNew)
					{
						cardInfo.IsNew = false;
						if (cardInfo.IsAttackCard)
						{
							Profile.PlayerProfile.AttackCards.NewCards.FlagCardSeen(cardInfo.CardId);
						}
						else
						{
							Profile.PlayerProfile.DefenseCards.NewCards.FlagCardSeen(cardInfo.CardId);
						}
					}
				}
			}
			else
			{
				cardInfo.IsInDeck = false;
			}
		}
		
		// Redraws with the new flags; nothing reaches the profile until ExitScreen or
		// OpenCardStore saves.
		PopulateCards();
	}
	
	/// <summary>
	/// Returns false with no side effect while the deck is short. Otherwise it saves, refreshes the
	/// new-cards marker and pushes user state. It then fires the given trigger on the Animator of
	/// the object tagged UIRoot.
	/// </summary>
	public bool ExitScreen(string triggerOnSuccess)
	{
		// if the deck is not full, then we can't exit this screen. 
		if ( GetNumDeckCards() < m_cardLimit )
		{
			return false;
		}
		
		SaveDeckToProfile();
		NewCardsMarker.Refresh();
		
		PersistentObjectComponent<MCTPCubedManager>.Instance.PushPublicUserState(null);
		
		GameObject uiRoot = GameObject.FindGameObjectWithTag("UIRoot");
		uiRoot.GetComponent<Animator>().SetTrigger(triggerOnSuccess);

		return true;
	}
	
	/// <summary>
	/// Uses the same gate and save steps as ExitScreen, but a short deck shows an error popup.
	/// Success reports which deck screen led to the store and fires the fixed store trigger.
	/// </summary>
	public void OpenCardStore()
	{
		// if the deck is not full, then we can't exit this screen. 
		if ( GetNumDeckCards() < m_cardLimit )
		{
			PopupHandler.ShowErrorMessage(ErrorType.GameNotEnoughDeckCards);
		}
		else
		{
			SaveDeckToProfile();
			NewCardsMarker.Refresh();
			
			PersistentObjectComponent<MCTPCubedManager>.Instance.PushPublicUserState(null);
			
			AnalyticsManager.OnCardStoreEnter(ContainerType.IsAttack() ? "AttackDeckManagement"
				: "DefenseDeckManagement");
			
			GameObject uiRoot = GameObject.FindGameObjectWithTag("UIRoot");
			uiRoot.GetComponent<Animator>().SetTrigger("cardstore.enter");
		}
	}
	
	/// <summary>
	/// Both lists of the current side's collection are cleared, then each AllCards entry goes to
	/// Deck if flagged and to Inventory otherwise, and that collection is saved.
	/// </summary>
	private void SaveDeckToProfile()
	{
		// only save if the deck is full. If this assert is hit, we are probably missing validation code.
		if ( GetNumDeckCards() != m_cardLimit )
		{
			Debug.LogError("Trying to save Deck to profile, but not enough cards in deck!");
			return;
		}
		
		ProfileCardCollection collection = SelectableCards.IsAttack() ? Profile.PlayerProfile.AttackCards : Profile.PlayerProfile.DefenseCards;
		
		collection.Deck.Clear();
		collection.Inventory.Clear();

		foreach ( CardInfo cardInfo in AllCards )
		{
			if ( cardInfo.IsInDeck )
			{
				collection.Deck.AddCard(cardInfo.CardId);
			}
			else
			{
				collection.Inventory.AddCard(cardInfo.CardId);
			}
		}

		if ( SelectableCards.IsAttack() )
		{
			Profile.PlayerProfile.AttackCards.Save();
		}
		else
		{
			Profile.PlayerProfile.DefenseCards.Save();			
		}
		
		
	}
}
