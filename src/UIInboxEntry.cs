
/*
 * Displays one inbox row for a GameMessage and forwards its button press to the message's
 * ApplyEffect. The plain Populate copies text, title, icon and button text into whichever fields
 * are assigned. The coloured overload, used by InboxPopulator for types in its colour table, first
 * sets the title colour and icon and can hide the expiry timer. It then calls the plain one.
 * Update rewrites the countdown every frame, with a translated prefix chosen by message type.
 */
using UnityEngine;
using UnityEngine.UI;
using Data;
using Inbox;

public class UIInboxEntry : MonoBehaviour
{
	[SerializeField]
	private Text m_titleText;
	
	[SerializeField]
	private Text m_text;

	[SerializeField]
	private Text m_buttonText;

	[SerializeField]
	private Text m_expiryTimer;

    [SerializeField]
    private Image m_icon;

	// pass data to the gameMessage instead at the parent UIInboxEntry level
	private GameMessage m_gameMessage;
	
	public void Populate(GameMessage gameMessage)
	{
		m_gameMessage = gameMessage;
				
		if (m_text != null)
			m_text.text = m_gameMessage.Text;

		if (m_titleText != null)
			m_titleText.text = m_gameMessage.Title;

        // The icon is replaced only when the message has one, so an icon set by the coloured
        // overload stays when the message has none.
        if (m_icon != null && m_gameMessage.Icon != null)
            m_icon.sprite = m_gameMessage.Icon;
		
		if (m_buttonText != null)
			m_buttonText.text = m_gameMessage.ButtonText;
	}	

#region Festival Alerts
	public void Populate(GameMessage gameMessage, Sprite icon, Color color, bool disablesTimer = false)
	{
		m_titleText.color = color;
        m_icon.sprite = icon;

		// Hiding the timer's parent object hides the label together with everything else under
		// that parent.
		if (m_expiryTimer != null && disablesTimer)
			m_expiryTimer.transform.parent.gameObject.SetActive(false);

		Populate(gameMessage);
	}
#endregion

	protected void Update()
	{
        if (m_expiryTimer != null && m_gameMessage != null)
        {
            StringTableData stringTable = Database.Instance.GetData<StringTableData>();
            string timerString = Utilities.FormatExpiryTime(m_gameMessage.GetTimeRemaining(), false);
            if (m_gameMessage.Type == GameMessageType.EventPreview)
            {
                // Previews count down to their start and limited-time messages to their end; every
                // other type shows an expiry.
                m_expiryTimer.text = stringTable.Translate("ID_STARTSIN") + " " + timerString;
            }
            else if (m_gameMessage.Type.IsLTEMessage())
            {
                m_expiryTimer.text = stringTable.Translate("ID_ENDSIN") + " " + timerString;
            }
            else
            {
                m_expiryTimer.text = stringTable.Translate("ID_EXPIRES") + " " + timerString;
            }
        }
	}

    public void OnButtonPress()
    {
        m_gameMessage.ApplyEffect();
    }
}
