/*
 * Checks the local "energy full" notification against energy use, and push registration against
 * tutorial progress. EnergyNotification picks the scheduled notification with ID 1, or null if
 * there is none. Spending energy schedules the notification or moves it later, and filling up
 * cancels it and clears the badge. Entering the city hub asks to register for pushes only once the
 * tutorial is Complete and both listed tips are done.
 */
using System;
using System.Linq;
using MelriLor.Notifications;
using Profile;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 38: the local "energy full" notification follows the energy; the device registers for pushes once the
    /// tutorial tips are done.
    /// </summary>
    [Collection("Engine")]
    public class Job38NotificationTests
    {
        private static LocalNotification EnergyNotification()
        {
            // SingleOrDefault returns null when nothing is scheduled, but throws if two
            // notifications share ID 1.
            return LocalNotifications.Instance.Scheduled.SingleOrDefault(n => n.ID == 1);
        }

        [Fact]
        public void EnergyFullNotificationScheduled()
        {
            Assert.True(Harness.Boot());
            ProfileEnergy energy = PlayerProfile.Energy;
            // Starting from full energy means no notification is pending.
            energy.FillToMax();
            Assert.Null(EnergyNotification());

            // The time is taken before the spend, so the scheduled time is measured from no later
            // than the moment it was scheduled.
            DateTime before = DateTime.UtcNow;
            Assert.True(energy.Spend(10));
            LocalNotification notification = EnergyNotification();
            Assert.Equal("Energy full", notification.Title);
            Assert.Equal("Your energy is full. Time to battle!", notification.Message);
            Assert.Equal(1, notification.BadgeNumber);
            // Ten units to refill, one a minute or so.
            double seconds = (notification.ScheduledTime - before).TotalSeconds;
            // 10 units at 55 to 65 seconds each gives 550 to 650 seconds, plus 5 seconds of slack.
            Assert.InRange(seconds, 10 * 55, 10 * 65 + 5);

            // Spending more moves the time on; filling up cancels it.
            Assert.True(energy.Spend(10));
            // After 20 units the window is 1100 to 1305 seconds from the same starting time.
            Assert.InRange((EnergyNotification().ScheduledTime - before).TotalSeconds, 20 * 55, 20 * 65 + 5);
            energy.Increase(20);
            Assert.Null(EnergyNotification());
            // Cancelling also sets the app badge back to 0.
            Assert.Equal(0, LocalNotifications.Instance.BadgeNumber);
        }

        [Fact]
        public void PushRegistrationAfterTips()
        {
            Assert.True(Harness.Boot());
            NUFEventController tips = new GameObject("NUFEvents").AddComponent<NUFEventController>();
            tips.Definitions = new NUFEventStepDefinition[0];
            tips.CityHub = new GameObject("CityHub");
            // Requests are compared with the count at this point, not with zero.
            int requests = PushNotifications.Instance.RegisterRequests;

            // Not before the tutorial is complete.
            tips.OnCityHubEntered();
            Assert.Equal(requests, PushNotifications.Instance.RegisterRequests);

            Job28NUFFlowTests.AdvanceTo(ProfileNUF.NUFStep.Complete);
            // Both tips are marked done, as well as Complete, before the hub entry registers.
            PlayerProfile.NUF.NUFEvents[ProfileNUF.NUFEvent.TeachTournamentsMatchmaking] = true;
            PlayerProfile.NUF.NUFEvents[ProfileNUF.NUFEvent.TeachBattleReport] = true;
            tips.OnCityHubEntered();
            Assert.Equal(requests + 1, PushNotifications.Instance.RegisterRequests);
        }
    }
}
