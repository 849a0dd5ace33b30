/*
 * Extension methods that turn a card's skills into display text. Descriptions are chosen by card
 * type, translated and filled in through SkillDescriptionFormatter. The limit methods return
 * either a translated deck-limit note or empty text.
 */
using UnityEngine;
using Data;

public static class SkillDescriptionExtensions
{
    public static string GetFormattedHandSkill(this Card card)
    {
        var handSkillLibrary = Data.Database.Instance.GetData<HandSkillData>();
        var stringDataLibrary = Database.Instance.GetData<StringTableData>();

        // Attack cards get the attack description; any other card type gets the defense
        // description.
        var chosenSkill = (card is AttackCard) ? handSkillLibrary[card.HandSkill.Type].AttackDescription : handSkillLibrary[card.HandSkill.Type].DefenseDescription;
        return new SkillDescriptionFormatter().Format(stringDataLibrary.Translate(chosenSkill), card);
    }

    public static string GetFormattedPlaySkill(this Card card)
    {
        var playSkillLibrary = Data.Database.Instance.GetData<PlaySkillData>();
        var stringDataLibrary = Database.Instance.GetData<StringTableData>();

        var chosenSkill = (card is AttackCard) ? playSkillLibrary[card.PlaySkill.Type].AttackDescription : playSkillLibrary[card.PlaySkill.Type].DefenseDescription;
        return new SkillDescriptionFormatter().Format(stringDataLibrary.Translate(chosenSkill), card);
    }

    public static string GetFormattedPlaySkillLimits(this Card card)
    {
        var skill = Data.Database.Instance.GetData<PlaySkillData>()[card.PlaySkill.Type];
        // A deck limit below 1 means no limit text: 0 gives empty text, while 2 gives the
        // translated limit with 2 filled in.
        if (skill.DeckLimit < 1)
        {
            return string.Empty;
        }

        var stringDataLibrary = Database.Instance.GetData<StringTableData>();
        return stringDataLibrary.TranslateWithParameter("ID_CARD_PLAYSKILL_LIMIT", skill.DeckLimit);
    }

    public static string GetFormattedHandSkillLimits(this Card card)
    {
        // A null hand skill gives empty text here, whereas GetFormattedHandSkill has no such
        // check.
        if (card.HandSkill == null)
        {
            return string.Empty;
        }

        var skill = Data.Database.Instance.GetData<HandSkillData>()[card.HandSkill.Type];
        if (skill.DeckLimit < 1)
        {
            return string.Empty;
        }

        var stringDataLibrary = Database.Instance.GetData<StringTableData>();
        // Uses the same string ID as the play skill limit, so both limits read the same way.
        return stringDataLibrary.TranslateWithParameter("ID_CARD_PLAYSKILL_LIMIT", skill.DeckLimit);
    }

}
