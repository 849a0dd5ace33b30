/*
 * Shows a countdown to the next energy refill while energy is not full, and hides the text
 * otherwise. Update formats the remaining seconds each frame. When the remaining time reaches
 * zero, it re-runs the energy check, which clears the text and decides whether counting continues.
 */
using UnityEngine;
using UnityEngine.UI;
using Profile;

public class ShowEnergyTimer : MonoBehaviour
{
    public Text Text;
    bool m_update;

    void OnEnable()
    {
        PlayerProfile.Energy.OnEnergyChangedEvent += OnEnergyChanged;
        OnEnergyChanged(PlayerProfile.Energy.Current);
    }

    void OnDisable()
    {
        PlayerProfile.Energy.OnEnergyChangedEvent -= OnEnergyChanged;
    }

    void Update()
    {
        if (!m_update)
        {
            return;
        }

        var timeToNext = PlayerProfile.Energy.TimeRemainingToRefill;

        if (timeToNext.TotalSeconds > 0)
        {
            Text.text = Utilities.FormatExpiryTime((int)timeToNext.TotalSeconds, false);
        }
        else
        {
            OnEnergyChanged(PlayerProfile.Energy.Current);
        }
    }

    void OnEnergyChanged(int amount)
    {
        m_update = !PlayerProfile.Energy.IsFull;
        Text.text = string.Empty;

        Text.gameObject.SetActive(m_update);
    }
}
