/*
 * Fills a badge tooltip from TopTierCount. Set TopTierCount first, then call Refresh. Refresh
 * passes the count to the badge populator, shows it as plain text, and inserts it into the
 * translated body string next to a translated title.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;

public class BadgeTooltipPopulator : MonoBehaviour
{
    public int TopTierCount { get; set; } 

    public LeaderboardBadgePopulator BadgePopulator;
    public Text Title;
    public Text TextValue;
    public Text TextBody;

    public void Refresh()
    {
        StringTableData stringTableData = Database.Instance.GetData<StringTableData>();

        BadgePopulator.Populate(TopTierCount);

        TextValue.text = TopTierCount.ToString();
        Title.text = stringTableData.Translate("ID_TOPTIER_BADGE_TOOLTIP_TITLE");
        TextBody.text = stringTableData.TranslateWithParameter("ID_TOPTIER_BADGE_TOOLTIP_BODY", TopTierCount);
    }
}
