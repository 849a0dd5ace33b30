/*
 * Renders one GameMessage as a featured banner: translated title and body, an optional downloaded
 * image, button text and colours, with a live countdown in Update. Each graphic's default colour
 * is captured in Start so per-message colours can fall back to it. Colours come from
 * RemoteConfigManager's LTEBannerData when the message data has an "event" or "banner" key.
 * Otherwise they come from optional hex strings in the data, applied over the defaults. The button
 * forwards to the message's ApplyEffect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Inbox;
using Data;
using UnityEngine.UI;

/// <summary>
/// UISalesBanner is a UI component that's used to show featured content
/// </summary>
public class UISalesBanner : MonoBehaviour
{
	[SerializeField]
	private Text m_textTitle;
	/// <summary>
	/// Each m_default field holds the colour its graphic had when Start ran. It is used when a
	/// message supplies no colour of its own.
	/// </summary>
	private Color m_defaultTextTitleColor;

	[SerializeField]
	private Text m_textBody;
	private Color m_defaultTextBodyColor;

	[SerializeField]
	private Text m_expiryTimer;

    [SerializeField]
    private Image m_image;

	[SerializeField]
	private Image m_bannerImage;
	private Color m_defaultBannerColor;

	[SerializeField]
	private Image m_buttonImage;
	private Color m_defaultButtonColor;

	[SerializeField]
	private Image m_buttonShineImage;
	private Color m_defaultShineColor;

	[SerializeField]
	private Text m_buttonText;
	private Color m_defaultButtonTextColor;

	// pass data to the gameMessage instead at the parent UIInboxEntry level
	private GameMessage m_gameMessage;

	[SerializeField]
	private ButtonTrigger m_buttonTrigger;

	[SerializeField]
	private AnalyticsTrigger m_analyticsTrigger;

	public void Populate(GameMessage gameMessage)
	{
		// On the first Populate, Start is called directly, so the defaults are captured before any
		// message colour is applied. Later calls skip this because m_gameMessage is already set.
		if (m_gameMessage == null)
			Start();

		m_gameMessage = gameMessage;
      
		StringTableData stringTable = Database.Instance.GetData<StringTableData>();

        if (m_textBody != null)
			m_textBody.text = stringTable.Translate(m_gameMessage.Text);
        
		if (m_textTitle != null)
			m_textTitle.text = stringTable.Translate(m_gameMessage.Title);

		if (m_gameMessage.DownloadedTexture != null)
        {
			// The sprite covers the whole texture with a centred pivot. A new Sprite is created on
			// every Populate that has a texture.
			m_image.sprite = Sprite.Create(m_gameMessage.DownloadedTexture, new Rect(0, 0, m_gameMessage.DownloadedTexture.width, m_gameMessage.DownloadedTexture.height), new Vector2(0.5f, 0.5f));
			m_image.gameObject.SetActive(true);
        }
        else
        {
            m_image.gameObject.SetActive(false);
        }

		if (m_buttonText != null)
			m_buttonText.text = m_gameMessage.ButtonText;

		// retrieve colour from banner data
		if (m_gameMessage.Data.ContainsKey ("event"))
		{
			string eventName = m_gameMessage.Data["event"] as string;

			SetColorsFromBannerData(PersistentObjectComponent<RemoteConfigManager>.Instance.LTEBannerData[eventName]);
		}
		else if (m_gameMessage.Data.ContainsKey ("banner"))
		{
			string key = m_gameMessage.Data["banner"] as string;
			
			SetColorsFromBannerData(PersistentObjectComponent<RemoteConfigManager>.Instance.LTEBannerData[key]);
		}
		else
		{
			// Each colour key is optional. A missing key restores that graphic's default, which
			// also clears any colour left by the previous message.
			SetGraphicColor(m_textTitle, m_defaultTextTitleColor, m_gameMessage.Data, "titleColor");
			SetGraphicColor(m_textBody, m_defaultTextBodyColor, m_gameMessage.Data, "textColor");
			SetGraphicColor(m_buttonImage, m_defaultButtonColor, m_gameMessage.Data, "buttonColor");
			SetGraphicColor(m_buttonText, m_defaultButtonTextColor, m_gameMessage.Data, "buttonTextColor");
			SetGraphicColor(m_bannerImage, m_defaultBannerColor, m_gameMessage.Data, "bannerColor");
			SetGraphicColor(m_buttonShineImage, m_defaultShineColor, m_gameMessage.Data, "buttonShine");
		}
		if (m_buttonImage != null)
		{
			// Event previews get no button: the object two levels above the button image is hidden
			// for them and shown for every other type.
			m_buttonImage.transform.parent.parent.gameObject.SetActive(m_gameMessage.Type != GameMessageType.EventPreview);
		}
	}
	
	public void ButtonClicked()
	{
        m_gameMessage.ApplyEffect();
	}

	#region MonoBehaviour methods
	private void Start()
	{
		if (m_textTitle != null) 
		{
			m_defaultTextTitleColor = m_textTitle.color;
		}
		if (m_textBody != null) 
		{
			m_defaultTextBodyColor = m_textBody.color;
		}
		if (m_buttonImage != null) 
		{
			m_defaultButtonColor = m_buttonImage.color;
		}
		if (m_buttonText != null)
		{
			m_defaultButtonTextColor = m_buttonText.color;
		}
		if (m_bannerImage != null) 
		{
			m_defaultBannerColor = m_bannerImage.color;
		}
		if (m_buttonShineImage != null)
		{
			m_defaultShineColor = m_buttonShineImage.color;
		}

	}

	protected void Update()
	{
		if (m_expiryTimer != null && m_gameMessage != null)
		{
            StringTableData stringTable = Database.Instance.GetData<StringTableData>();
			string timerString = Utilities.FormatExpiryTime(m_gameMessage.GetTimeRemaining(), false);
			if (m_gameMessage.Type == GameMessageType.EventPreview)
			{
				// Previews count down to their start and every other type to its end; this banner
				// has no separate expiry wording.
				m_expiryTimer.text = stringTable.Translate("ID_STARTSIN") + " " + timerString;
			}
			else
			{
				m_expiryTimer.text = stringTable.Translate("ID_ENDSIN") + " " + timerString;
			}
		}
	}
	#endregion

	#region Helper methods
	/// <summary>
	/// Overload for message data: it parses the hex string under key when present, passing the
	/// default colour to FromHex, and does nothing when the graphic is unassigned.
	/// </summary>
	private void SetGraphicColor(Graphic graphic, Color defaultCol, IDictionary<string, object> data, string key)
	{
		if (graphic == null)
		{
			return;
		}

		Color colour = defaultCol; 
		if (data.ContainsKey(key))
		{
			colour = Utilities.FromHex(colour, data[key] as string);
		}
		
		graphic.color = colour;
	}

	private void SetColorsFromBannerData(LTEBannerData.BannerData bannerData)
	{
		SetGraphicColor(m_textTitle, bannerData.TextColor);
		SetGraphicColor(m_textBody, bannerData.TextColor);
		SetGraphicColor(m_buttonImage, bannerData.ButtonColor);
		SetGraphicColor(m_buttonText, bannerData.ButtonTextColor);
		SetGraphicColor(m_bannerImage, bannerData.BannerColor);
		SetGraphicColor(m_buttonShineImage, bannerData.ButtonShineColor);
	}
	
	/// <summary>
	/// Overload for banner data: it applies the given colour directly, with no fallback to the
	/// default.
	/// </summary>
	private void SetGraphicColor(Graphic graphic, Color colour)
	{
		if (graphic == null)
		{
			return;
		}
		
		graphic.color = colour;
	}
	#endregion
}
