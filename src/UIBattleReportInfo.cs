/*
 * Fills the detailed battle report popup from an entry's Data: names and level, win or loss
 * colours and portrait, deck colour bar, battle stats and the deck's three highest-ranked cards.
 * It then fires the popup's enter trigger.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;
using UnityEngine.UI;

public class UIBattleReportInfo : MonoBehaviour
{
    public Image TitleBackground;

    public RawImage MonsterHeadWin;
    public Image MonsterHeadLose;

    public Color ColorBarWin;
    public Color ColorBarLoss;

    public Text PlayerName;
    public Text MonsterLevel;
    public Text WinLossText;

    public CardColorBarPlayer CardColorBar;
    public GameObject TopCardContainer;
    public GameObject AttackCardPrefab;

    public Text TotalCardsPlayed;
    public Text PerfectInteractions;
    public Text HealthRemaining;
    public Text HealthRemainingDescription;

    public MonsterGraphicsLibrary MonsterGraphicsLibrary;

    public void Populate(UIBattleReportEntry uientry)
    {
        var data = uientry.BattleReportData;
        PlayerName.text = data.PlayerAlias;
        MonsterLevel.GetComponent<AnimatedValue>().enabled = false;
        MonsterLevel.text = data.MonsterLevel;

        var stringTable = Database.Instance.GetData<StringTableData>();
        WinLossText.text = data.OpponentWon ? stringTable.Translate("ID_BATTLE_REPORT_LOST_AGAINST") : stringTable.Translate("ID_BATTLE_REPORT_WON_AGAINST");
        TitleBackground.color = data.OpponentWon ? ColorBarLoss : ColorBarWin;
        var monster = MonsterGraphicsLibrary[data.MonsterID];
        // Exactly one portrait shows: the RawImage rondel when the opponent won, the sprite when
        // the player won.
        MonsterHeadWin.gameObject.SetActive(data.OpponentWon);
        MonsterHeadLose.gameObject.SetActive(!data.OpponentWon);
        if (data.OpponentWon) { MonsterHeadWin.texture = monster.RondelPortrait.texture; }
        else { MonsterHeadLose.sprite = monster.RondelPortraitLoss; }

        CardColorBar.ManualRefresh(data.DeckCards);
        TotalCardsPlayed.text = data.TotalCardsPlayed.ToString("N0");
        PerfectInteractions.text = data.PerfectInteractions.ToString("N0");
        HealthRemaining.text = string.Format("{0:N0} <size=45> / {1:N0}</size>", data.HealthRemaining, data.TotalHealth);

        // The health figures are described as the winner's: the opponent's alias on a loss, the
        // local player's alias on a win.
        HealthRemainingDescription.text = (data.OpponentWon ? data.PlayerAlias : Profile.PlayerProfile.PCubed.Alias) + " " + stringTable.Translate("ID_BATTLE_REPORT_HEALTH_REMAINING");

        // DestroyObject, like Destroy, defers removal to the end of the frame, so childCount stays
        // fixed during the loop and every old card goes.
        for (int i = 0; i < TopCardContainer.transform.childCount; i++ )
        {
            DestroyObject(TopCardContainer.transform.GetChild(i).gameObject);
        }

        var topCards = GetTopCards(data.DeckCards);

        // Always builds three cards; with fewer than three positive ranks, the empty slots pass
        // card ID 0.
        for (int i = 0; i < 3; i++ )
        {
            var card = CardUtilities.CreateCardUI(topCards[i], true, AttackCardPrefab, null, null, true);
            card.transform.SetParent(TopCardContainer.transform, false);
            var animators = card.GetComponentsInChildren<Animator>(true);
            // Removes every Animator in the card copy, inactive children included, so none of them
            // animate.
            foreach (var comp in animators) { Destroy(comp); }
        }

        gameObject.GetComponent<ButtonTrigger>().SetTrigger("battlereportinfo.enter");
    }

    /// <summary>
    /// One pass keeps the three best ranks in order, shifting lower slots down on each insert. Rank
    /// is damage plus 20 times the rarity value, plus 20 each for a play skill and a hand skill, so
    /// damage 30, rarity 2 and a play skill give 90. Only a strictly higher rank displaces a slot.
    /// So ties keep the earlier card, ranks of 0 or less never enter, and a duplicated card can
    /// fill two slots.
    /// </summary>
    private int[] GetTopCards(List<int> deck)
    {
        int[] topCards = new int[3];
        int[] topCardsRank = new int[3];

        AttackCardData cardData = Database.Instance.GetData<AttackCardData>();
        foreach (var cardID in deck)
        {
            var card = cardData[cardID];
            int rank = card.Damage + 20 * (int)card.Rarity;
            if (card.PlaySkill.Type != 0) { rank += 20; }
            if (card.HandSkill.Type != 0) { rank += 20; }

            if (rank > topCardsRank[0])
            {
                topCardsRank[2] = topCardsRank[1];
                topCards[2] = topCards[1];

                topCardsRank[1] = topCardsRank[0];
                topCards[1] = topCards[0];

                topCardsRank[0] = rank;
                topCards[0] = cardID;
            }
            else if (rank > topCardsRank[1])
            {
                topCardsRank[2] = topCardsRank[1];
                topCards[2] = topCards[1];

                topCardsRank[1] = rank;
                topCards[1] = cardID;
            }
            else if (rank > topCardsRank[2])
            {
                topCardsRank[2] = rank;
                topCards[2] = cardID;
            }
        }

        return topCards;
    }
}
