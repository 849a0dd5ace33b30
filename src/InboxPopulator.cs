/*
 * Builds the inbox scroll list. On enable it either asks PCubedMessageReceiver for a refresh while
 * a loading spinner plays, or rebuilds at once from the messages already held. OnMessagesReady
 * merges the inbox and limited-time messages, drops the banner message, sorts what remains and
 * passes it to PopulateEntries. PopulateEntries destroys the old child rows and instantiates one
 * template per visible message under this transform. It colours a row when the row's type appears
 * in the table that OnEnable builds from GameMessageColors. Disabling saves the profile's PCubed
 * data, and destroying unsubscribes both handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using Data;
using Inbox;

public class InboxPopulator : MonoBehaviour
{
	public GameObject LoadingSpinner;
	public GameObject NoMessagesText;
	public GameObject DefaultUITemplate;
	public GameObject NoButtonUITemplate;

	/// <summary>Festival messages use preset icon and color variables.</summary>
	public GameMessageColor[] GameMessageColors;

	/// <summary>
	/// Rebuilt on every OnEnable. When two GameMessageColors entries share a type, the later one
	/// wins because the indexer overwrites.
	/// </summary>
	private Dictionary<GameMessageType, GameMessageColor> m_gameMessageColors;

    /// <summary>
    /// These subscriptions last for the object's whole lifetime, not just while it is enabled. They
    /// are removed in OnDestroy.
    /// </summary>
    void Awake()
    {
        PersistentObjectComponent<InboxManager>.Instance.OnMessagesReady += OnMessagesReady;
        LTEManager.OnLTEMessagesChanged += OnMessagesReady;
    }

	public void OnEnable()
	{
		m_gameMessageColors = new Dictionary<GameMessageType, GameMessageColor>();
		
		foreach (var color in GameMessageColors)
		{
			m_gameMessageColors[color.GameMessageType] = color;
		}
		
		// Refresh path: the old rows are cleared and the spinner shown, and the list is rebuilt
		// later by the OnMessagesReady handler rather than here.
		if (PersistentObjectComponent<PCubedMessageReceiver>.Instance.ShouldRefreshMessages())
		{
			ClearEntries();
			LoadingSpinner.SetActive(true);
			LoadingSpinner.GetComponent<Animator>().Play("loading_wheel_anim");
            PersistentObjectComponent<PCubedMessageReceiver>.Instance.RefreshMessages();
		}
		else
		{
			OnMessagesReady();
		}
	}

	public void OnDisable()
	{
        Profile.PlayerProfile.PCubed.Save();
	}

    void OnDestroy()
    {
        // Exists is checked first so that no InboxManager instance is fetched when none is
        // present.
        if (PersistentObjectComponent<InboxManager>.Exists())
        {
            PersistentObjectComponent<InboxManager>.Instance.OnMessagesReady -= OnMessagesReady;
        }
        LTEManager.OnLTEMessagesChanged -= OnMessagesReady;
    }

	private void OnMessagesReady()
	{
		LoadingSpinner.GetComponent<Animator>().StopPlayback();
		LoadingSpinner.SetActive(false);

		// Both sources go into one list. The banner message is taken out because
		// SalesBannerPopulator shows that same message separately.
		List<GameMessage> allmessages = new List<GameMessage>();
		allmessages.AddRange(PersistentObjectComponent<InboxManager>.Instance.GameMessages);
		allmessages.AddRange(PersistentObjectComponent<LTEManager>.Instance.ActiveLTMessages);

        if (PersistentObjectComponent<LTEManager>.Instance.InboxBannerMessage != null)
        {
            allmessages.Remove(PersistentObjectComponent<LTEManager>.Instance.InboxBannerMessage);
        }

		// List.Sort with no comparer orders the rows by GameMessage's own comparison.
		allmessages.Sort();
		PopulateEntries(allmessages);
	}

	private void ClearEntries()
	{
		// clear existing entries
		for (int i = 0; i < transform.childCount; ++i)
		{
			Destroy(transform.GetChild(i).gameObject);
		}
		NoMessagesText.SetActive(false);
	}

	/// <summary>
	/// Add a new message entry to the scrollview.
	/// Instantiates a prefab UI element, then sets the text on it.
	/// </summary>
	/// <param name="messages">The message data to display.</param>		
	private void PopulateEntries(List<GameMessage> messages)
	{
		ClearEntries();
		
		// populate from new messages
        bool populateEntries = false;
		// Rows are named from the index in the full list, hidden messages included. If message 0
		// is hidden, the first row is "message_01". The format pads to two digits, so 3 gives
		// "message_03" and 120 gives "message_120".
		for (int i = 0; i < messages.Count; ++i)
        {
			GameObject uiTemplate = null;

			GameMessage message = messages[i];

			if (message.HideMessage)
			{
				continue;
			}

			// Messages that are both persistent until expiry and immediately active get the
			// template without a button.
			if (message.PersistentUntilExpiry && message.ActivatesImmediately)
			{
				uiTemplate = Instantiate(NoButtonUITemplate, Vector3.zero, Quaternion.identity) as GameObject;
			}
			else
			{
				uiTemplate = Instantiate(DefaultUITemplate, Vector3.zero, Quaternion.identity) as GameObject;
			}

			if (uiTemplate != null)
			{
				// Passing false keeps the prefab's local position, rotation and scale under the
				// new parent.
				uiTemplate.transform.SetParent(transform, false);
				uiTemplate.transform.name = string.Format("message_{0:00}", i);
				UIInboxEntry entry = uiTemplate.GetComponent<UIInboxEntry>();

				if (m_gameMessageColors.ContainsKey(message.Type))
				{
					GameMessageColor gameMessageColor = m_gameMessageColors[message.Type];

					entry.Populate(message, gameMessageColor.Icon, gameMessageColor.Color, gameMessageColor.DisablesTimer);
				}
				else
				{
					entry.Populate(message);
				}

                populateEntries = true;
			}
			else
			{
				Debug.LogWarning("Instantiated uiTemplate is null. Ignoring this message.");
			}
		}

		// Called after the rows exist and before the unread counter is updated, so the counter
		// reflects whatever this call changes.
		PersistentObjectComponent<InboxManager>.Instance.ReadPersistentMessages();	
		
		// The empty-state text shows when no row was created. That covers an empty list and a list
		// whose messages are all hidden.
		NoMessagesText.SetActive(!populateEntries);

		// The counter is found by tag. When none is in the scene, the update is skipped.
		GameObject counterIndicator = GameObject.FindGameObjectWithTag("UnreadMessageCounter");
		
		// make sure that we update the unread message counter
		if( null != counterIndicator )
		{
			counterIndicator.GetComponent<ShowUnreadMessageCounter>().UpdateUnread();
		}
	}
}
