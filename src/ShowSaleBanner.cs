/*
 * Shows one limited-time offer banner and its countdown. On enable, and whenever LTEManager
 * reports a change, it reads the message slot matching m_bannerType. The banner is active when
 * that message exists; a DailyCard banner is always active. Each frame it writes the remaining
 * time, optionally preceded by a translated prefix that can be wrapped in a format string.
 */
using UnityEngine;
using UnityEngine.UI;

using Data;

public class ShowSaleBanner : MonoBehaviour
{
    // Nested classes, etc ------------------------------- //
    public enum BannerType
    {
        IAPSale = 0,
        CardSale = 1,
        LTCardOffer = 2,
        DailyCard = 3,
        LTEvent = 4,
    }

    [SerializeField]
    private GameObject m_banner = null;

    [SerializeField]
    private Text m_timerText = null;

    [SerializeField]
    private BannerType m_bannerType = BannerType.IAPSale;

    [SerializeField]
    private string m_prefixText;

    //if we want to be quite specific on the text to be displayed vs. just giving the prefix text.
    [SerializeField]
    private string m_prefexFormatText;

    private GameMessage LTEMessage
    {
        get;
        set;
    }

    private void OnEnable()
    {
        LTEManager.OnLTEMessagesChanged  += OnLTEMessageChanged;
        // Called immediately so the banner matches the current state without waiting for the next
        // change event.
        OnLTEMessageChanged();
    }

    private void OnDisable()
    {
        LTEManager.OnLTEMessagesChanged  -= OnLTEMessageChanged;
    }

    private void OnLTEMessageChanged()
    {
        // DailyCard has no case here, so LTEMessage keeps its previous value, which is null unless
        // the type changed.
        switch (m_bannerType)
        {
            case BannerType.IAPSale:
                {
                    LTEMessage = LTEManager.Instance.IAPSaleMessage;
                }
                break;
            case BannerType.CardSale:
                {
                    LTEMessage = LTEManager.Instance.CardSaleMessage;
                }
                break;
            case BannerType.LTCardOffer:
                {
                    LTEMessage = LTEManager.Instance.LTCardPackOfferMessage;
                }
                break;
            case BannerType.LTEvent:
                {
                    LTEMessage = LTEManager.Instance.LTEventMessage;
                }
                break;
        }


        if ( m_banner != null )
        {
            m_banner.SetActive( LTEMessage != null || m_bannerType == BannerType.DailyCard );
        }
    }

    void Update()
    {
        if(m_timerText != null)
        {
            string timeText = null;

            switch ( m_bannerType )
            {
                case BannerType.IAPSale:
                case BannerType.CardSale:
                case BannerType.LTCardOffer:
                case BannerType.LTEvent:
                {
                    // With no message, timeText stays null and the label shows only the prefix, or
                    // nothing.
                    if (LTEMessage != null)
                    {
                        timeText = Utilities.FormatExpiryTime(LTEMessage.GetTimeRemaining(), false);
                    }
                    break;
                }
                case BannerType.DailyCard:
                {
                    timeText = Utilities.FormatExpiryTime(DailyCardManager.Instance.GetTimeRemaining(), false);
                    break;
                }
            }
            // Without a prefix, the label is just the formatted time.
            if (string.IsNullOrEmpty(m_prefixText))
            {
                m_timerText.text = timeText;
            }
            else
            {
                m_timerText.text = Database.Instance.GetData<StringTableData>().Translate(m_prefixText);
                if(!string.IsNullOrEmpty(m_prefexFormatText))
                {
                    // The translated prefix fills {0}. Example: a format of "Ends in {0}" with a
                    // translated prefix of "Sale" gives "Ends in Sale" before the time is
                    // appended.
                    m_timerText.text = string.Format(m_prefexFormatText, m_timerText.text);
                }

                // The time is always appended after a space, even when timeText is null.
                m_timerText.text += " " + timeText;
            }
        }
    }
}
