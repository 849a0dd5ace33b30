/*
 * Runs the soak runner end to end against tests built in code. Each test's SoakTest components go
 * on one prefab object, which is handed to the SoakTestRunner on the persistent objects prefab,
 * and a comma-separated name list is put in the config. After boot, frames run until a quit is
 * requested. The recorded values are then read back from the key-value store under
 * "SoakTest_Values".
 */
using MelriLor.Core.Storage;
using Profile;
using Start;
using Test;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 42: the soak runner runs the listed tests in turn, records values, saves them and quits.
    /// </summary>
    [Collection("Engine")]
    public class Job42SoakTests
    {
        private static SoakAction Step(SoakAction.ActionType action, string data)
        {
            return new SoakAction { Action = action, Data = data };
        }

        /// <summary>
        /// Several tests can share one prefab object because each call adds its own SoakTest
        /// component; the name given here is what the RunSoak list refers to.
        /// </summary>
        private static void AddTest(GameObject prefab, string name, params SoakAction[] actions)
        {
            SoakTest test = prefab.AddComponent<SoakTest>();
            test.Name = name;
            test.ActionList = actions;
        }

        /// <summary>The soak list and the runner's test objects set on the persistent objects prefab, then the boot (Launch level, frames until online).</summary>
        private static void BootWithSoak(string list, GameObject tests)
        {
            // Both the list and the runner's test objects are set before GameScenes.Boot is
            // called.
            PlayerSettings.Instance.Config.RunSoak = list;
            Resources.Load<GameObject>(GameScenes.PersistentObjectsPath).GetComponent<SoakTestRunner>().TestObjects = new[] { tests };
            Assert.True(GameScenes.Boot(Program.MaxFrames));
        }

        private static float Saved(string key)
        {
            DictionaryValue values;
            // The assertion fails if the runner never saved its values; the stored Value is cast
            // to float so it compares with the float expectations.
            Assert.True(KeyValueStorage.TryGetKeyValue("SoakTest_Values", out values));
            return (float)values[key];
        }

        [Fact]
        public void SoakRunsListedTestsAndQuits()
        {
            Harness.Fresh();
            GameObject tests = Engine.NewPrefab("SoakTests");
            // The Sub step writes into Main's variable, which is why the record after it expects 3
            // and not the currency.
            AddTest(tests, "Main",
                Step(SoakAction.ActionType.VariableSetFromProfile, "Currency"),
                Step(SoakAction.ActionType.RecordVariable, "Currency"),
                Step(SoakAction.ActionType.SubTest, "Sub"),
                Step(SoakAction.ActionType.RecordVariable, "MainAfterSub"));
            // Worked trace: set 3, add 0.5 gives 3.5, cast to int gives 3, and that 3 is copied to
            // Main and recorded as "Sub".
            AddTest(tests, "Sub",
                Step(SoakAction.ActionType.VariableSetValue, "3"),
                Step(SoakAction.ActionType.VariableAdd, "0.5"),
                Step(SoakAction.ActionType.VariableCastInt, null),
                Step(SoakAction.ActionType.VariableCopyToTest, "Main"),
                Step(SoakAction.ActionType.RecordVariable, "Sub"));
            AddTest(tests, "Second",
                Step(SoakAction.ActionType.VariableSetValue, "7"),
                Step(SoakAction.ActionType.RecordVariable, "Second"));
            // This test is left out of the "Main, Second" list, so its key must be absent from the
            // saved values.
            AddTest(tests, "NotListed",
                Step(SoakAction.ActionType.VariableSetValue, "9"),
                Step(SoakAction.ActionType.RecordVariable, "NotListed"));
            BootWithSoak("Main, Second", tests);

            Assert.True(Engine.RunUntil(() => Engine.QuitRequested, 60 * 30));
            Assert.Equal(PlayerProfile.Currency.Current, Saved("Currency"));
            Assert.Equal(3f, Saved("Sub"));
            Assert.Equal(3f, Saved("MainAfterSub"));
            Assert.Equal(7f, Saved("Second"));
            DictionaryValue values;
            KeyValueStorage.TryGetKeyValue("SoakTest_Values", out values);
            Value notListed;
            Assert.False(values.TryGetValue("NotListed", out notListed));
            Assert.False(PersistentObjectComponent<SoakTestRunner>.Instance.SoakRunning);
        }

        [Fact]
        public void SoakEndsAfterTenMinutes()
        {
            Harness.Fresh();
            GameObject tests = Engine.NewPrefab("SoakTests");
            // The test relies on this step not ending by itself, so only the run's time limit can
            // end the soak.
            AddTest(tests, "Wait", Step(SoakAction.ActionType.WaitForAction, null));
            BootWithSoak("Wait", tests);

            // At 30 frames a second, 500 * 30 frames is 500 seconds, under the 600-second limit,
            // so no quit yet. The next 120 seconds bring it to about 620, past the limit.
            Assert.False(Engine.RunUntil(() => Engine.QuitRequested, 500 * 30));
            Assert.True(Engine.RunUntil(() => Engine.QuitRequested, 120 * 30));
            Assert.True(Saved("RunningTime") > 600f);
        }
    }
}
