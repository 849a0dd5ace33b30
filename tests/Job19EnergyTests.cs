using System;
using System.Collections.Generic;
using System.Linq;
using MelriLor.Core.Storage;
using MelriLor.Notifications;
using Profile;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 19: energy regenerates over time, is spent, is capped, and the "energy full" notification is scheduled.
    /// </summary>
    [Collection("Engine")]
    public class Job19EnergyTests
    {
        private static int Interval()
        {
            RemoteConfigGame config = RemoteConfigManager.Instance.ConfigGame;
            return config.Energy_BaseRefillTime - config.Energy_DecreaseRefillTimePerMonster * (PlayerProfile.NumOwnedMonsters - 1);
        }

        /// <summary>The profile loads again with the bar saved at current and the last refill at last, as after the game was closed.</summary>
        private static void LoadClosedSince(int current, DateTime last)
        {
            Dictionary<string, Value> stored = new Dictionary<string, Value>();
            stored["C"] = current;
            stored["LRefill"] = last;
            stored["NRefill"] = last.AddSeconds(Interval());
            KeyValueStorage.SetDictionary("Energy", stored);
            PlayerProfile.Energy.Load();
        }

        private static LocalNotification Scheduled()
        {
            return LocalNotifications.Instance.Scheduled.SingleOrDefault(n => n.ID == 1);
        }

        [Fact]
        public void Energy()
        {
            Assert.True(Harness.Boot());
            PlayerProfile.MonsterArray[0].Unlock();
            ProfileEnergy energy = PlayerProfile.Energy;
            RemoteConfigGame config = RemoteConfigManager.Instance.ConfigGame;
            int max = energy.Max;
            Assert.Equal(config.Energy_BaseMaxEnergy + config.Energy_IncreaseMaxEnergyPerMonster * (PlayerProfile.NumOwnedMonsters - 1), max);
            energy.FillToMax();
            Assert.Equal(max, energy.Current);

            // A battle's cost leaves the bar short; the OS is told when it will be full again.
            DateTime before = DateTime.UtcNow;
            Assert.True(energy.Spend(config.Energy_Cost_Single_Battle));
            Assert.Equal(max - config.Energy_Cost_Single_Battle, energy.Current);
            LocalNotification note = Scheduled();
            Assert.NotNull(note);
            double wait = (note.ScheduledTime - before).TotalSeconds;
            Assert.InRange(wait, config.Energy_Cost_Single_Battle * Interval() - 1, config.Energy_Cost_Single_Battle * Interval() + 2);
            Assert.Equal(1, note.BadgeNumber);

            // Closed for three intervals and a half: three units come back when the profile loads again.
            PlayerProfile.Save();
            LoadClosedSince(max - 10, DateTime.UtcNow.AddSeconds(-3.5 * Interval()));
            Assert.Equal(max - 7, energy.Current);
            Assert.NotNull(Scheduled());
        }

        [Fact]
        public void RegenerationStopsAtMaxAndClearsTheNotification()
        {
            Harness.Fresh();
            PlayerProfile.MonsterArray[0].Unlock();
            ProfileEnergy energy = PlayerProfile.Energy;
            int max = energy.Max;
            energy.FillToMax();
            Assert.True(energy.Spend(5));
            Assert.NotNull(Scheduled());

            // Away far longer than needed: the bar fills to Max only, and nothing is left to notify.
            LoadClosedSince(max - 5, DateTime.UtcNow.AddHours(-10));
            Assert.Equal(max, energy.Current);
            Assert.Null(Scheduled());
            Assert.Equal(0, LocalNotifications.Instance.BadgeNumber);
        }

        [Fact]
        public void PurchasesGoAboveMaxUpToTheAllowanceAndSpendingIsRefusedBelowCost()
        {
            Harness.Fresh();
            ProfileEnergy energy = PlayerProfile.Energy;
            int allowed = RemoteConfigManager.Instance.ConfigGame.Energy_MaxAllowed;
            energy.Increase(allowed * 2);
            Assert.Equal(allowed, energy.Current);
            Assert.True(energy.IsFull);

            // Spending from above Max keeps the bar full: no timer, no notification.
            Assert.True(energy.Spend(1));
            Assert.Equal(allowed - 1, energy.Current);
            Assert.Null(Scheduled());

            Assert.True(energy.Spend(allowed - 1));
            Assert.True(energy.IsEmpty);
            Assert.False(energy.Spend(1));
            Assert.Equal(0, energy.Current);
        }

        /// <summary>
        /// The bar sat full for hours while the game was closed; then the player owns a second monster, so Max grows. No
        /// time has been spent below Max, so the bar does not jump to the new Max at once.
        /// </summary>
        [Fact]
        public void MaxGrowingAfterHoursAtFullDoesNotRefillAtOnce()
        {
            Harness.Fresh();
            PlayerProfile.MonsterArray[0].Unlock();
            ProfileEnergy energy = PlayerProfile.Energy;
            int max = energy.Max;
            energy.FillToMax();

            // Closed for ten hours with the bar full: it loads full, as it was.
            LoadClosedSince(max, DateTime.UtcNow.AddHours(-10));
            Assert.Equal(max, energy.Current);

            PlayerProfile.MonsterArray[1].Unlock();

            Assert.True(energy.Max > max);
            Assert.Equal(max, energy.Current);
        }
    }
}
