/*
 * Switches a leaderboard panel between its registered and unregistered layouts, then themes it for
 * the current event. Refresh reads the event name, using DefaultTournament when the name is empty.
 * For the Tournaments entry whose Name matches, it turns on that entry's objects and applies its
 * four colours to the backing, stripe, shadow and text graphics, while non-matching entries have
 * their objects turned off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowIfInTournament : MonoBehaviour
{
	[System.Serializable]
	public struct TournamentColoring
	{
		public string Name;
		public GameObject[] SpecificObjects;
		public Color BackingColor;
		public Color StripesColor;
		public Color ShadowColor;
		public Color TextColor;
	}

    public GameObject ShowIfIn;
    public GameObject ShowIfNotIn;
	public GameObject DefaultTitle;
    public Graphic[] BackingObjects;
    public Graphic[] StripeObjects;
	public Graphic[] ShadowObjects;
	public Graphic[] TextObjects;
	public TournamentColoring[] Tournaments;

    private const string DefaultTournamentName = "DefaultTournament";
    private const string LanvaVikTournamentName = "LanvaVikTournament";

    public string CurrentTournament;
    
    void OnEnable()
    {
        if (PersistentObjectComponent<OnlineState>.Instance.IsRegisteredInCurrentLeaderboard())
        {
            ShowIfIn.SetActive(true);
            ShowIfNotIn.SetActive(false);

            // Needs a TopTierBadge on the same object; the badge is set up from the player's
            // top-tier count only when the player is registered.
            GetComponent<TopTierBadge>().SetupBadge(Profile.PlayerProfile.PCubed.TopTierCount);
        }
        else
        {
            ShowIfIn.SetActive(false);
            ShowIfNotIn.SetActive(true);
        }

        Refresh();
    }

    void Refresh()
    {
        // Read on every enable, so an event that started since the last opening is picked up the
        // next time the panel opens.
        CurrentTournament = PersistentObjectComponent<LTEManager>.Instance.LTEventName;

        if (string.IsNullOrEmpty(CurrentTournament))
            CurrentTournament = DefaultTournamentName;

        foreach (var tournamentColoring in Tournaments)
        {
			foreach (var specific in tournamentColoring.SpecificObjects)
			{
				specific.SetActive(false);
			}

            // Names are compared with exact, case-sensitive equality. If no entry matches, no
            // colours are changed and the graphics keep whatever colours they already had.
            if (tournamentColoring.Name == CurrentTournament)
            {
				foreach (var specific in tournamentColoring.SpecificObjects)
				{
					specific.SetActive(true);
				}

                foreach (var background in BackingObjects)
				{
					background.color = tournamentColoring.BackingColor;
				}

                foreach (var stripe in StripeObjects)
                {
                    stripe.color = tournamentColoring.StripesColor;
                }

                foreach (var shadow in ShadowObjects)
                {
                    shadow.color = tournamentColoring.ShadowColor;
                }

                foreach (var text in TextObjects)
                {
                    text.color = tournamentColoring.TextColor;
                }
            }
			else
			{
				foreach (var specific in tournamentColoring.SpecificObjects)
				{
					specific.SetActive(false);
				}
			}
        }

        // Only the LanvaVik tournament hides the default title.
        DefaultTitle.SetActive(CurrentTournament != LanvaVikTournamentName);
    }
}
