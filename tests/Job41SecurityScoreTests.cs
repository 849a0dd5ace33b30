using MelriLor.Core;
using Profile;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 41: the security flags are computed from the profile and kept in the saved profile.
    /// </summary>
    [Collection("Engine")]
    public class Job41SecurityScoreTests
    {
        private const int HardCurrency = (int)SecurityScore.SecurityType.SuspiciousHardCurrency;
        private const int SoftCurrency = (int)SecurityScore.SecurityType.SuspiciousSoftCurrency;
        private const int FailedIAP = (int)SecurityScore.SecurityType.FailedIAPVerification;

        [Fact]
        public void FlagsComputedAndStored()
        {
            Assert.True(Harness.Boot());
            Assert.Equal(0, PlayerProfile.PCubed.SecurityScore);

            // Just under the threshold: no flag; at it: flagged on save.
            PlayerProfile.Currency.Increase(SecurityScore.HardCurrencyThreshold - 1 - PlayerProfile.Currency.Current);
            PlayerProfile.Save();
            Assert.Equal(0, PlayerProfile.PCubed.SecurityScore & HardCurrency);
            PlayerProfile.Currency.Increase(1);
            PlayerProfile.Save();
            Assert.Equal(HardCurrency, PlayerProfile.PCubed.SecurityScore);
            Assert.Equal(HardCurrency, Parameters.SecurityScore);

            // A flag stays once set, and a failed purchase check is added.
            PlayerProfile.Currency.Spend(1000);
            SecurityScore.Instance.FailedIAPVerification = true;
            PlayerProfile.Save();
            Assert.Equal(HardCurrency | FailedIAP, PlayerProfile.PCubed.SecurityScore);
            Assert.Equal(0, PlayerProfile.PCubed.SecurityScore & SoftCurrency);

            // Kept across a restart (a new process starts with no session flags).
            Assert.True(Harness.Restart());
            Assert.Equal(HardCurrency | FailedIAP, PlayerProfile.PCubed.SecurityScore);
        }
    }
}
