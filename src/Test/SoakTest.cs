/*
 * Holds an ordered list of SoakActions and a cursor, CurrentAction, into it. Each RunTest call
 * either counts down CurrentDelay by the frame time or runs the current action once. It then moves
 * the cursor to whatever index that action returns. Once the cursor is at or past the end, RunTest
 * does nothing.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

using MelriLor.Core;
using MelriLor.Core.Storage;

using Object = UnityEngine.Object;

namespace Test
{
	public class SoakTest : MonoBehaviour
	{
		public string Name;
		public SoakAction[] ActionList;
		public string NextTest;

		public int CurrentAction { get; private set; }
		public float CurrentDelay { get; set; }
		public float Variable { get; set; }

		private void Awake()
		{
			CurrentAction = 0;
			// A negative delay lets the first action run without waiting.
			CurrentDelay = -1;
			Variable = 0;
		}

		public void Restart()
		{
			// Setting -1 before Advance puts the cursor at 0, with a one-second wait before the
			// first action.
			CurrentAction = -1;
			Advance();
		}

		public void RunTest()
		{
			// Delay 
			if(CurrentDelay > 0)
			{
				CurrentDelay -= Time.deltaTime;
			}
			else
			{
				if(CurrentAction < ActionList.Length)
				{
					SoakAction action = ActionList[CurrentAction];

					GameObject go = null;
					if(action.Action.RequiresObject())
					{
						go = GameObject.Find(action.Object);
					}

					int nextAction = action.PerformAction(go, this);
					if(nextAction != CurrentAction)
					{
						CurrentAction = nextAction;
						Debug.Log(this.ToString());
					}
				}
			}
		}

		public void Advance()
		{
			++CurrentAction;
			// Every manual advance waits one second before the next action runs.
			CurrentDelay = 1.0f;
			Debug.Log(this.ToString());
		}

		public override string ToString()
		{
			if(CurrentAction < ActionList.Length)
			{
				return string.Format("SoakTest {0}: {1} {2}", Name, CurrentAction, ActionList[CurrentAction].Action);
			}
			else
			{
				return string.Format("SoakTest {0}: Complete", Name);
			}
		}
	}
}
