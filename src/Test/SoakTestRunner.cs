/*
 * Runs named soak tests from a comma-separated config list, using a stack of SoakTest components
 * whose top is always CurrentTest. Update steps the current test until its actions and delay are
 * used up. It then pops the test and pushes the test's NextTest, so that chain runs before the
 * tests below it resume. The soak ends when the stack empties or after 600 real seconds. It logs
 * TestValues and quits, and TestValues is also saved to key-value storage on quit.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Profile;

namespace Test
{
	public class SoakTestRunner : PersistentObjectComponent<SoakTestRunner>
	{
		public GameObject[] TestObjects = null;
		
		public List<SoakTest> Tests { get; private set; }
		public SoakTest CurrentTest { get; private set; }
		public Stack<SoakTest> RunningTests { get; private set; }
		public Dictionary<string, MelriLor.Core.Storage.Value> TestValues { get; private set; }
		public bool SoakRunning { get; private set; }
		
		private void Start()
		{
			CurrentTest = null;
			TestValues = new Dictionary<string, MelriLor.Core.Storage.Value>();
			Tests = new List<SoakTest>();
			RunningTests = new Stack<SoakTest>(); 
			
			string soakList = PlayerSettings.Instance.Config.RunSoak;
			if (string.IsNullOrEmpty(soakList))
			{
				SoakRunning = false;
				return;
			}
			
			// Each prefab is instantiated under the runner, and every SoakTest component on it
			// becomes available to FindTest by Name.
			foreach (var t in TestObjects)
			{
				GameObject go = (GameObject)Instantiate(t);
				go.transform.SetParent(transform, false);
				Tests.AddRange(go.GetComponents<SoakTest>());
			}
			
			char[] commaSeparator = new char[] { ',' };
			string[] tests = soakList.Split(commaSeparator, StringSplitOptions.RemoveEmptyEntries);
			// Pushing in reverse puts the first listed name on top. "A,B,C" pushes C, B, then A,
			// so A runs first. Names that match no test are skipped.
			for (int i = tests.Length - 1; i >= 0; --i)
			{
				PushTestToStack(tests[i].Trim());
			}
			
			// If no listed name matched, the soak never starts.
			SoakRunning = CurrentTest != null;
		}
		
		private void Update()
		{
			if (!SoakRunning)
				return;
			
			if (CurrentTest == null)
			{
				EndSoak(false);
				return;
			}
			
			TestValues["RunningTime"] = Time.realtimeSinceStartup;
			// realtimeSinceStartup counts seconds since launch, so this is a hard ten-minute cap
			// that includes any time spent before the soak began.
			if (Time.realtimeSinceStartup > 600)
			{
				EndSoak(true);
				return;
			}
			
			//Is current test finished?
			if (CurrentTest.CurrentAction >= CurrentTest.ActionList.Length && CurrentTest.CurrentDelay <= 0)
			{
				// Pops the test that just finished. With A on top of B and A.NextTest "D", B
				// becomes current, and then D is pushed and runs before B resumes.
				RunningTests.Pop();
				
				string nextTest = CurrentTest.NextTest;
				
				if (RunningTests.Count > 0)
				{
					CurrentTest = RunningTests.Peek();
				}
				else
				{
					CurrentTest = null;
				}
				
				PushTestToStack(nextTest);
			}
			else
			{
				CurrentTest.RunTest();
			}
		}
		
		private void OnApplicationQuit()
		{
			MelriLor.Core.Storage.KeyValueStorage.SetDictionary("SoakTest_Values", TestValues);
		}
		
		public void PushTestToStack(string name)
		{
			// An empty or unknown name pushes nothing. That is how a test with no NextTest simply
			// gives way to the one below it.
			SoakTest test = FindTest(name);
			if (test == null)
				return;
			
			RunningTests.Push(test);
			CurrentTest = test;
			CurrentTest.Restart();
		}
		
		public SoakTest FindTest(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
			
			foreach (var t in Tests)
			{
				// A linear search in which the first test with a matching Name wins.
				if (t.Name == name)
					return t;
			}
			return null;
		}
		
		public void AdvanceCurrentTest()
		{
			if (CurrentTest == null)
				return;
			
			CurrentTest.Advance();
		}
		
		public void EndSoak(bool timeout)
		{
			SoakRunning = false;
			
			if (timeout)
				Debug.Log("Soak Test Timeout");
			else
				Debug.Log("Soak Test Complete");
			
			Debug.Log("Final Values:");
			
			foreach (var pair in TestValues)
			{
				// Each stored value is cast to string for the log.
				Debug.Log(pair.Key + " = " + (string)pair.Value);
			}
			
			Debug.Log("Quitting...");
			Application.Quit();
		}
	}
}
