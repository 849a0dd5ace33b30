/*
 * Tracks energy that refills one unit per interval up to a maximum that grows with owned monsters,
 * while gains may push it above that maximum up to a configured ceiling. Reading Current runs
 * CheckTimer, which credits elapsed intervals, so refills happen lazily on access. Changes
 * reschedule a local notification for when energy will be full and raise OnEnergyChangedEvent.
 * Limits and timings come from remote config and reload when that config or the event messages
 * change. Only the amount, refill times and friend request times are saved locally.
 */
using System.Collections.Generic;
using System;
using MelriLor.Core.Storage;
using UnityEngine;

namespace Profile
{
    public class ProfileEnergy : ProfileComponent
    {
        public delegate void EnergyChangedEvent(int currentAmount);
        public event EnergyChangedEvent OnEnergyChangedEvent;

        // Doesn't need to be saved since it's loaded from RemoteConfig
        private int m_maxAllowedEnergy;
        private int m_baseMaxEnergy;
        private int m_increaseMaxEnergyPerMonster;
        private int m_baseRefillTime;
        private int m_decreaseRefillTimePerMonster;
        private string m_notificationTitle;
        private string m_notificationMessage;

        /// <summary>
        /// Saved under its own "ENGFriends" dictionary and rebuilt from it on Load.
        /// </summary>
        public Dictionary<string, long> FriendEnergyRequestTimes;

        /// <summary>
        /// When you increment or decrement the currency somewhere, a currency changed event will get fired
        /// within its respective subclass.
        /// </summary>
        public void EnergyChanged()
        {
            if (OnEnergyChangedEvent != null)
                OnEnergyChangedEvent(m_currentEnergy);
        }

        private ObfuscatedInt m_currentEnergy;

        /// <summary>
        /// Both are kept in UTC; m_nextRefill is when the next unit is credited.
        /// </summary>
        private DateTime m_lastRefill;
        private DateTime m_nextRefill;

        public ProfileEnergy()
        {
            m_currentEnergy = 0;
            m_lastRefill = DateTime.Now.ToUniversalTime();
            m_nextRefill = m_lastRefill;

            FriendEnergyRequestTimes = new Dictionary<string, long>();
            // Both handlers stay subscribed; neither is removed in this class.
            PersistentObjectComponent<RemoteConfigManager>.Instance.OnRemoteConfigLoaded += LoadFromConfig;
            LTEManager.OnLTEMessagesChanged += LoadFromConfig;
            LoadFromConfig();

            // Start with max energy
            m_currentEnergy = m_baseMaxEnergy;
        }

        /// <summary>
        /// Check each time someone asks for the amount of energy, if the timer needs updating. 
        /// </summary>
        public int Current
        {
            get
            {
                // Reading Current can change energy and fire the change event.
                CheckTimer();
                return m_currentEnergy;
            }
        }

        public int Max
        {
            // For example, a base of 5 with 1 per monster and 3 owned monsters gives 5 + 1*2 = 7.
            get { return m_baseMaxEnergy + m_increaseMaxEnergyPerMonster * (PlayerProfile.NumOwnedMonsters - 1); }
        }

        public bool IsFull
        {
            get { return Current >= Max; }
        }

        public bool IsEmpty
        {
            // Compares against exactly 0, after Current has run CheckTimer.
            get { return Current == 0; }
        }

        public TimeSpan TimeRemainingToRefill
        {
            // Negative once the refill time has passed and CheckTimer has not yet run.
            get { return m_nextRefill - DateTime.Now.ToUniversalTime(); }
        }

        public bool CanAfford(int cost)
        {
            // Debug setting to always have energy available
            if (PlayerSettings.Instance.Config.DisableEnergy)
                return true;

            return Current >= cost;
        }

        public bool Spend(int cost)
        {
            // Debug setting to always have energy available
            if (PlayerSettings.Instance.Config.DisableEnergy)
                return true;

            if (!CanAfford(cost))
                return false;

            // Reads the field, not Current, because CanAfford above has already run CheckTimer.
            bool atMax = m_currentEnergy >= Max;

            // We don't allow using more energy than the max, but can obtain an unlimited amount
            m_currentEnergy = Mathf.Clamp(m_currentEnergy - cost, 0, m_maxAllowedEnergy);

            // Usually, losing energy results in your NEXT refill, but if you were at max before, it starts up the timer now
            if (atMax && m_currentEnergy < Max)
            {
                // Normally the running timer continues after a spend. Only leaving full restarts
                // it, so the first refill comes one full interval after this spend.
                m_lastRefill = DateTime.Now.ToUniversalTime();
                m_nextRefill = m_lastRefill.AddSeconds(SecondsBetweenRefills);
            }

            UpdateNotification();
            EnergyChanged();

            return true;
        }

        public void Increase(int amount, bool ignoreOnChangeEvent = false)
        {
            // Gains may exceed Max, up to m_maxAllowedEnergy, and a negative amount cannot go
            // below 0.
            m_currentEnergy = Mathf.Clamp(m_currentEnergy + amount, 0, m_maxAllowedEnergy);
            UpdateNotification();

            if (!ignoreOnChangeEvent)
                EnergyChanged();
        }

        public void FillToMax()
        {
            // Does nothing when already at or above Max, so energy above Max from gains is kept.
            if (m_currentEnergy < Max)
            {
                m_currentEnergy = Max;
                UpdateNotification();
                EnergyChanged();
            }
        }

        public void DebugAdvanceTimer()
        {
            // Acts only when the last refill is later than the local clock; it then moves it to
            // ten seconds from now and reschedules the notification.
            if (m_lastRefill > DateTime.Now)
            {
                m_lastRefill = DateTime.Now.AddSeconds(10);
                UpdateNotification();
            }
        }

        public override void Save()
        {
            Dictionary<string, Value> storage = new Dictionary<string, Value>();

            storage["C"] = (int)m_currentEnergy;
            storage["LRefill"] = m_lastRefill;
            storage["NRefill"] = m_nextRefill;
            KeyValueStorage.SetDictionary("Energy", storage);

            KeyValueStorage.SetDictionary("ENGFriends", FriendEnergyRequestTimes);
        }

        public override void Load()
        {
            DictionaryValue storage;
            if (KeyValueStorage.TryGetKeyValue("Energy", out storage))
            {
                // Clamped to the config ceiling, so LoadFromConfig must have run first; the
                // constructor ensures that.
                m_currentEnergy = Mathf.Clamp((int)storage["C"], 0, m_maxAllowedEnergy);
                m_lastRefill = (DateTime)storage["LRefill"];
                m_nextRefill = (DateTime)storage["NRefill"];
            }

            FriendEnergyRequestTimes.Clear();
            DictionaryValue storage2;
            if (KeyValueStorage.TryGetKeyValue("ENGFriends", out storage2))
            {
                foreach (var kvp in storage2)
                {
                    // Each stored value is cast to long.
                    FriendEnergyRequestTimes.Add(kvp.Key, (long)kvp.Value);
                }
            }

            // Credits refills for the time elapsed since the saved timers.
            CheckTimer();
        }

        public override void LoadFromPrivateUserState(object state)
        {
            // The first pass settles the timer against the old amount, and the second credits or
            // resets it for the loaded amount, which must be a boxed long.
            CheckTimer();
            m_currentEnergy = Mathf.Clamp((int)(long)state, 0, m_maxAllowedEnergy);
            CheckTimer();

            UpdateNotification();
            EnergyChanged();
        }

        public override void UpgradeProfile(int currentVersion, int newVersion)
        {

        }

        public override object SaveToPrivateUserState()
        {
            return null;
        }

        private int SecondsBetweenRefills
        {
            // For example, 600 base seconds less 60 per extra monster, with 3 monsters, gives 600
            // - 60*2 = 480 seconds.
            get { return m_baseRefillTime - (m_decreaseRefillTimePerMonster * (PlayerProfile.NumOwnedMonsters - 1)); }
        }

        public void CheckTimer(bool forceUpdate = false)
        {
            bool didChangeEnergy = false;

            var now = DateTime.Now.ToUniversalTime();
            // A clock that moved backwards restarts the interval from now.
            if (now < m_lastRefill) //time error
            {
                m_lastRefill = now;
                m_nextRefill = m_lastRefill.AddSeconds(SecondsBetweenRefills);
            }

            // Credits one unit per interval passed, stepping m_nextRefill from its old value so
            // leftover time carries over. With 2 of 10 energy, next refill at 10:00, a 300-second
            // interval and now 10:12, units are credited for 10:00, 10:05 and 10:10, ending at 5
            // with the next refill at 10:15.
            while (m_currentEnergy < Max && now > m_nextRefill)
            {
                m_currentEnergy += 1;
                m_lastRefill = now;
                // While energy is at Max this loop does not run; the timer is kept current below,
                // and Spend restarts it when leaving Max.
                m_nextRefill = m_nextRefill.AddSeconds(SecondsBetweenRefills);
                didChangeEnergy = true;
            }

            // At or above Max the timer is pinned to now plus one interval, so no backlog builds
            // while full.
            if (m_currentEnergy >= Max)
            {
                m_lastRefill = now;
                m_nextRefill = m_lastRefill.AddSeconds(SecondsBetweenRefills);
            }

            // forceUpdate lets callers refresh the notification and listeners even when nothing
            // was refilled.
            if (didChangeEnergy || forceUpdate)
            {
                UpdateNotification();
                EnergyChanged();
            }
        }

        public void LoadFromConfig()
        {
            Data.StringTableData stringTableData = Data.Database.Instance.GetData<Data.StringTableData>();

            RemoteConfigGame config = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame;
            // Runs again on every config or event-message change, so the ceiling, Max and interval
            // can change mid-session; the stored amount is not re-clamped here.
            m_maxAllowedEnergy = (int)config.Energy_MaxAllowed;
            m_baseMaxEnergy = (int)config.Energy_BaseMaxEnergy;
            m_increaseMaxEnergyPerMonster = (int)config.Energy_IncreaseMaxEnergyPerMonster;
            m_baseRefillTime = (int)config.Energy_BaseRefillTime;
            m_decreaseRefillTimePerMonster = (int)config.Energy_DecreaseRefillTimePerMonster;

            m_notificationTitle = stringTableData.Translate("ID_ENERGY_NOTIFICATION_TITLE");
            m_notificationMessage = stringTableData.Translate("ID_ENERGY_NOTIFICATION_MESSAGE");
        }

        /// <summary>
        /// Fixed id, shared by scheduling and cancelling.
        /// </summary>
        const int EnergyNotificationID = 1;
        void UpdateNotification()
        {
            if (m_currentEnergy >= Max)
            {
                MelriLor.Notifications.LocalNotifications.Instance.CancelNotification(EnergyNotificationID);
                MelriLor.Notifications.LocalNotifications.Instance.SetApplicationIconBadgeNumber(0);
            }
            else
            {
                // Projects the full time from the last refill, one interval per missing unit. With
                // 3 of 5 energy, a last refill at 10:00 and 480 seconds per unit, it schedules
                // 10:16.
                DateTime energyFull = m_lastRefill;
                int currentEnergy = m_currentEnergy;
                int maxEnergy = Max;
                int timePerEnergy = SecondsBetweenRefills;
                while (currentEnergy < maxEnergy)
                {
                    currentEnergy++;
                    energyFull = energyFull.AddSeconds(timePerEnergy);
                }

                MelriLor.Notifications.LocalNotification notification = new MelriLor.Notifications.LocalNotification.Builder()
                    .SetID(EnergyNotificationID)
                        .SetIcon("energy")
                        .SetTitle(m_notificationTitle)
                        .SetMessage(m_notificationMessage)
                        .SetScheduledTime(energyFull.ToUniversalTime())
                        .SetBadgeNumber(1)
                        .Build();

                MelriLor.Notifications.LocalNotifications.Instance.ScheduleNotification(notification);
            }
        }
    }
}
