/*
 * Displays one chosen balance (tokens, premium currency or energy) in the attached Text, formatted
 * with thousands separators. OnEnable subscribes to the matching change event and draws the
 * current value, and OnDisable detaches the same handler. When the value rises, an optional
 * animation node is restarted and switched off after AnimDelay seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Profile;

[RequireComponent(typeof(UnityEngine.UI.Text))]
public class ShowCurrency : MonoBehaviour
{
    public enum Currency
    {
        Tokens,
        PremiumCurrency,
        Energy
    }

    public Currency CurrencyToShow;
    public GameObject AnimNode;
    public float AnimDelay;

    /// <summary>
    /// Last displayed amount, used only to detect increases. It is seeded in OnEnable before the
    /// first draw, so that draw never triggers the animation.
    /// </summary>
    int m_oldAmount;

    void OnEnable()
    {
        if (CurrencyToShow == Currency.Tokens)
        {
            PlayerProfile.Tokens.OnCurrencyChangedEvent += UpdateText;
            m_oldAmount = PlayerProfile.Tokens.Current;

            UpdateText(m_oldAmount);
        }
        else if (CurrencyToShow == Currency.Energy)
        {
            PlayerProfile.Energy.OnEnergyChangedEvent += UpdateText;
            m_oldAmount = PlayerProfile.Energy.Current;

            UpdateText(m_oldAmount);
        }
        else if (CurrencyToShow == Currency.PremiumCurrency)
        {
            PlayerProfile.Currency.OnCurrencyChangedEvent += UpdateText;
            m_oldAmount = PlayerProfile.Currency.Current;

            UpdateText(m_oldAmount);
        }
    }

    void OnDisable()
    {
        if (CurrencyToShow == Currency.Tokens)
        {
            PlayerProfile.Tokens.OnCurrencyChangedEvent -= UpdateText;
        }
        else if (CurrencyToShow == Currency.Energy)
        {
            PlayerProfile.Energy.OnEnergyChangedEvent -= UpdateText;
        }
        else if (CurrencyToShow == Currency.PremiumCurrency)
        {
            PlayerProfile.Currency.OnCurrencyChangedEvent -= UpdateText;
        }
    }

    public void UpdateText(int currentAmount)
    {
        gameObject.GetComponent<UnityEngine.UI.Text>().text = currentAmount.ToString("N0");

        if (AnimNode != null && m_oldAmount < currentAmount)
        {
            // Cancelling the pending hide stops an earlier timer from cutting short the animation
            // restarted by a quick second increase.
            CancelInvoke("DisableAnimNode");

            // Switching the node off and then on restarts its animation even while it is still
            // active.
            AnimNode.SetActive(false);
            AnimNode.SetActive(true);

            Invoke("DisableAnimNode", AnimDelay);
        }

        m_oldAmount = currentAmount;
    }

    void DisableAnimNode()
    {
        AnimNode.SetActive(false);
    }
}
