/*
 * Holds one currency amount under a storage key, with afford and spend checks and increases
 * clamped at zero. Spend and Increase raise OnCurrencyChangedEvent, and Increase also calls
 * OnCurrencyIncreased. Save and Load use the key locally; the private user state is only read,
 * since SaveToPrivateUserState returns null.
 */
using UnityEngine;

namespace Profile
{
    public class ProfileCurrency : ProfileComponent
    {
        private string m_profileKey;
        private ObfuscatedInt m_currentValue;
        private int m_defaultValue;

        public delegate void CurrencyChangedEvent(int currentAmount);
        public event CurrencyChangedEvent OnCurrencyChangedEvent;

        /// <summary>
        /// When you increment or decrement the currency somewhere, a currency changed event will get fired
        /// within its respective subclass.
        /// </summary>
        public void CurrencyChanged()
        {
            if (OnCurrencyChangedEvent != null)
                OnCurrencyChangedEvent(Current);
        }

        public int Current
        {
            get { return m_currentValue; }
        }

        public System.Action<int> OnCurrencyIncreased;

        /// <summary>
        /// defaultValue is applied only by Load, and only when nothing is stored under the key.
        /// </summary>
        public ProfileCurrency(string profileKey, int defaultValue)
        {
            m_profileKey = profileKey;
            m_defaultValue = defaultValue;
        }

        public bool CanAfford(int cost)
        {
            // Debug setting to always have currency available
            if (m_profileKey == "Tokens" && PlayerSettings.Instance.Config.DisableTokens)
                return true;
            // The debug bypasses depend on the exact key strings "Tokens" and "Premium"; any other
            // key always checks the balance.
            if (m_profileKey == "Premium" && PlayerSettings.Instance.Config.DisableCurrency)
                return true;

            return Current >= cost;
        }

        public bool Spend(int cost)
        {
            // Debug setting to always have currency available
            if (m_profileKey == "Tokens" && PlayerSettings.Instance.Config.DisableTokens)
                return true;
            // With a bypass active, Spend returns true without deducting anything.
            if (m_profileKey == "Premium" && PlayerSettings.Instance.Config.DisableCurrency)
                return true;

            if (!CanAfford(cost))
                return false;

            m_currentValue = Mathf.Clamp(m_currentValue - cost, 0, int.MaxValue);
            CurrencyChanged();

            return true;
        }

        public void Increase(int amount, bool ignoreOnChangeEvent = false)
        {
            // A negative amount lowers the balance, but not below 0.
            m_currentValue = Mathf.Clamp(m_currentValue + amount, 0, int.MaxValue);

            if (!ignoreOnChangeEvent)
                CurrencyChanged();

            // Fires even when the change event is suppressed, and it passes the requested amount,
            // not the amount applied after clamping.
            if (OnCurrencyIncreased != null)
            {
                OnCurrencyIncreased(amount);
            }
        }

        public override void Save()
        {
            MelriLor.Core.Storage.KeyValueStorage.SetValue(m_profileKey, (int)m_currentValue);
        }

        public override void Load()
        {
            m_currentValue = (int)MelriLor.Core.Storage.KeyValueStorage.GetValue(m_profileKey, (MelriLor.Core.Storage.Value)m_defaultValue);
        }

        public override void LoadFromPrivateUserState(object state)
        {
            // The state must be a boxed long; it is narrowed, kept at zero or more, and then
            // announced.
            m_currentValue = Mathf.Clamp((int)(long)state, 0, int.MaxValue);
            CurrencyChanged();
        }

        public override void UpgradeProfile(int currentVersion, int newVersion)
        {

        }

        public override object SaveToPrivateUserState()
        {
            return null;
        }
    }
}
