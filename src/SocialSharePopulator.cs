/*
 * Prepares one of three share images and its matching Facebook and Twitter messages: a card, the
 * player's level or their leaderboard standing. Each Share method fills its visuals and translates
 * both messages from string-table keys. It then activates its own root and deactivates the other
 * two, leaving exactly one image visible. OnEnable only turns null share texts into empty strings,
 * so text from an earlier share is kept.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using Data;
using Profile;

public class SocialSharePopulator : MonoBehaviour
{
    [Header("Card Share")]
    public GameObject CardShareRoot;
    public CardTooltipPopulator TooltipPopulator;
    public AttackCardPopulator AttackCard;
    public DefenseCardPopulator DefenseCard;

    [Header("Level Share")]
    public GameObject LevelShareRoot;
    public Text Title;
    public GameObject[] LevelShareMonsterFaces;

    [Header("Leaderboard Share")]
    public GameObject LeaderboardShareRoot;
    public Text Level;
    public Text MonsterName;
    public Text League;
    public Text Rank;
    public Text Population;
    public GameObject[] LeaderboardShareMonsterFaces;

    /// <summary>
    /// Replaced by every Share call; it holds the last prepared message.
    /// </summary>
    public string FacebookShareText { get; set; }

    public string TwitterShareText { get; set; }

    private void OnEnable()
    {
        // Ensure the share texts are valid strings.
        if (FacebookShareText == null)
        {
            FacebookShareText = string.Empty;
        }

        if (TwitterShareText == null)
        {
            TwitterShareText = string.Empty;
        }
    }

    /// <summary>
    /// Shares the card.
    /// </summary>
    public void ShareCard(Card card, bool isAttackCard)
    {
        // Display the tooltip
        TooltipPopulator.Card = card;
        // The card is assigned before Refresh so the tooltip shows this card.
        TooltipPopulator.Refresh();
        // Only the visual matching isAttackCard is active, and only that populator receives the
        // card.
        AttackCard.gameObject.SetActive(isAttackCard);
        DefenseCard.gameObject.SetActive(!isAttackCard);

        if (isAttackCard)
        {
            AttackCard.Card = card;
            AttackCard.Refresh();
        }
        else
        {
            DefenseCard.Card = card;
            DefenseCard.Refresh();
        }

        // Set the text.
        var strings = Database.Instance.GetData<StringTableData>();
        // Both messages take the card name as their single parameter.
        FacebookShareText = strings.TranslateWithParameter("ID_CARD_SHARE_FACEBOOK_MESSAGE", card.Name);
        TwitterShareText = strings.TranslateWithParameter("ID_CARD_SHARE_TWITTER_MESSAGE", card.Name);

        CardShareRoot.SetActive(true);
        LevelShareRoot.SetActive(false);
        LeaderboardShareRoot.SetActive(false);
    }

    /// <summary>
    /// Shares the level.
    /// </summary>
    public void ShareLevel()
    {
        var playerInfo = PlayerProfile.Monster;
        var strings = Database.Instance.GetData<StringTableData>();

        // Update the monster face.
        for (int i = 0; i < LevelShareMonsterFaces.Length; ++i)
        {
            // Only the face whose position equals the monster's Index is shown; an Index outside
            // the array leaves every face hidden.
            LevelShareMonsterFaces[i].SetActive(playerInfo.Index == i);
        }

        // Set the title.
        Title.text = strings.TranslateWithParameter("ID_LEVEL_SHARE_IMAGE_TITLE", playerInfo.Level);

        // Set the text.
        FacebookShareText = strings.TranslateWithParameter("ID_LEVEL_SHARE_FACEBOOK_MESSAGE", playerInfo.Name, playerInfo.Level);
        // Both level messages take the monster name, then its level.
        TwitterShareText = strings.TranslateWithParameter("ID_LEVEL_SHARE_TWITTER_MESSAGE", playerInfo.Name, playerInfo.Level);

        CardShareRoot.SetActive(false);
        LevelShareRoot.SetActive(true);
        LeaderboardShareRoot.SetActive(false);
    }
    
    public void ShareLeaderboard()
    {
        var playerInfo = PlayerProfile.Monster;
        var latestScore = PersistentObjectComponent<LeaderboardsCache>.Instance.LatestUserScore;
        var strings = Database.Instance.GetData<StringTableData>();
        // The league name is translated once and reused for the image and both messages.
        string league = strings.Translate(Leagues.GetLeagueName(PlayerProfile.PCubed.CurrentLeague));
        for (int i = 0; i < LeaderboardShareMonsterFaces.Length; ++i)
        {
            LeaderboardShareMonsterFaces[i].SetActive(playerInfo.Index == i);
        }

        MonsterName.text = playerInfo.Name;
        // "N0" formats with group separators and no decimals in the current culture, so 12345
        // becomes "12,345" under en-US.
        Level.text = playerInfo.Level.ToString("N0");
        this.League.text = league;
        Rank.text = strings.TranslateWithParameter("ID_LEADERBOARD_SHARE_RANK", latestScore.Rank);
        Population.text = strings.TranslateWithParameter("ID_LEADERBOARD_SHARE_POP", latestScore.Score);

        // Set the text.
        FacebookShareText = strings.TranslateWithParameter("ID_LEADERBOARD_SHARE_FACEBOOK_MESSAGE", latestScore.Rank, league);
        // Both leaderboard messages take the rank, then the translated league name.
        TwitterShareText = strings.TranslateWithParameter("ID_LEADERBOARD_SHARE_TWITTER_MESSAGE", latestScore.Rank, league);

        CardShareRoot.SetActive(false);
        LevelShareRoot.SetActive(false);
        LeaderboardShareRoot.SetActive(true);
    }
}
