/*
 * Runs one step of a scripted soak test. The step is either a simulated UI event on a named
 * GameObject, a change to the test's float Variable, or a branch into another test. PerformAction
 * returns the index of the action to run next. Returning the current index makes SoakTest.RunTest
 * repeat this action on its next call, which is how the wait actions poll. Several actions read
 * Data as a number, a format string, a state path or a lookup key, depending on the action.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

using MelriLor.Core;
using MelriLor.Core.Storage;

namespace Test
{
	[Serializable]
	public class SoakAction
	{
		public enum ActionType
		{
			Tap,
			Hold,
			Drag,
			Release,
			Drop,
			SetTrigger,
			SetText,
			WaitForState,
			WaitForObject,

			VariableSetCurrentAction,
			VariableSetValue,
			VariableAddRandom,
			VariableAdd,
			VariableMultiply,
			VariableCastInt,

			VariableCopyToTest,

			Delay,
			JumpToVariable,

			SendMessage,
			WaitForAction,
			SubTest,
			SubTestIfVarPos,
			SubTestIfVarNeg,
			SubTestIfVarZero,
			VariableSetFromProfile,
			RecordVariable,
		}

		public string Object;
		public ActionType Action;
		public string Data;

		private float ParseData()
		{
			float value = 0;
			// If parsing fails, TryParse leaves value at 0, so missing or bad Data acts as zero.
			float.TryParse(Data, out value);
			return value;
		}

		public int PerformAction(GameObject obj, SoakTest test)
		{
			switch(Action)
			{
				case ActionType.Tap:
					// The pointer and UI actions skip themselves when obj is missing, rather than
					// waiting for it.
					if(obj == null)	return test.CurrentAction+1;
					ExecuteEvents.Execute<IPointerClickHandler>(obj, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
					return test.CurrentAction+1;

				case ActionType.SetTrigger:
					if(obj == null)	return test.CurrentAction+1;
					var animator = obj.GetComponent<Animator>();
					if(animator != null)
					{
						animator.SetTrigger(Data);
						return test.CurrentAction+1;
					}
					Debug.Log("GameObject does not have Animator Component: "+Object);
					// When running in the editor, DebugBreak pauses it, but the action still moves
					// on.
					Debug.DebugBreak();
					return test.CurrentAction+1;

				case ActionType.WaitForState:
					if(obj == null) return test.CurrentAction;
					var stateAnim = obj.GetComponent<Animator>();
					// Data may be "Layer:State". For example, "Base Layer:Idle" reads the state on
					// the layer named "Base Layer" and checks for the state name "Idle". Without a
					// colon, layer 0 and the whole string are used.
					var split = Data.Split(':');
					var layer = 0;
					var stateName = Data;
					if(split.Length > 1 && stateAnim != null)
					{
						layer = stateAnim.GetLayerIndex(split[0]);
						stateName = split[1];
					}
					if(stateAnim != null)
					{
						var info = stateAnim.GetCurrentAnimatorStateInfo(layer);
						return info.IsName(stateName) ? test.CurrentAction+1 : test.CurrentAction;
					}
					Debug.Log("GameObject does not have Animator Component: "+Object);
					Debug.DebugBreak();
					return test.CurrentAction+1;

				case ActionType.SetText:
					if(obj == null)	return test.CurrentAction+1;
					var input = obj.GetComponent<InputField>();
					if(input != null)
					{
						input.textComponent.text = Data; // Required when component is disabled
						input.text = Data;
						input.onEndEdit.Invoke(Data);	// Unity events, but can be other things.
						// Whatever field this targets, the text is also set as the user alias.
						UserAlias.Instance.SetAlias(Data);
						return test.CurrentAction+1;
					}
					Debug.Log("GameObject does not have InputField Component: "+Object);
					Debug.DebugBreak();
					return test.CurrentAction+1;

				case ActionType.Hold:
					if(obj == null)	return test.CurrentAction+1;
					ExecuteEvents.Execute<IPointerDownHandler>(obj, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
					return test.CurrentAction+1;

				case ActionType.Release:
					if(obj == null)	return test.CurrentAction+1;
					// Release sends both pointer-up and end-drag, so it closes either a Hold or a
					// Drag.
					ExecuteEvents.Execute<IPointerUpHandler>(obj, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);;
					ExecuteEvents.Execute<IEndDragHandler>(obj, new PointerEventData(EventSystem.current), ExecuteEvents.endDragHandler);
					return test.CurrentAction+1;

				case ActionType.Drag:
					if(obj == null)	return test.CurrentAction+1;
					ExecuteEvents.Execute<IBeginDragHandler>(obj, new PointerEventData(EventSystem.current), ExecuteEvents.beginDragHandler);
					return test.CurrentAction+1;

				case ActionType.Drop:
					if(obj == null)	return test.CurrentAction+1;
					ExecuteEvents.Execute<IDropHandler>(obj, new PointerEventData(EventSystem.current), ExecuteEvents.dropHandler);;
					return test.CurrentAction+1;

				case ActionType.WaitForObject:
					return obj == null ? test.CurrentAction : test.CurrentAction+1;

				case ActionType.VariableSetCurrentAction:
					test.Variable = test.CurrentAction;
					return test.CurrentAction+1;

				case ActionType.VariableSetValue:
					test.Variable = ParseData();
					return test.CurrentAction+1;

				case ActionType.VariableAddRandom:
					// The float range includes both ends. For example, Data "4" adds a value from
					// 1 to 5.
					test.Variable += UnityEngine.Random.Range(1.0f, ParseData()+1.0f);
					return test.CurrentAction+1;

				case ActionType.VariableAdd:
					test.Variable += ParseData();
					return test.CurrentAction+1;

				case ActionType.VariableMultiply:
					test.Variable *= ParseData();
					return test.CurrentAction+1;

				case ActionType.VariableCastInt:
					// Truncates toward zero: 2.7 becomes 2 and -2.7 becomes -2.
					test.Variable = (int)test.Variable;
					return test.CurrentAction+1;

				case ActionType.VariableCopyToTest:
					var otherTest = PersistentObjectComponent<SoakTestRunner>.Instance.FindTest(Data);
					if(otherTest != null)
					{
						otherTest.Variable = test.Variable;
					}
					return test.CurrentAction+1;

				case ActionType.Delay:
					// Sets the wait only when CurrentDelay is negative, as it is after Awake or
					// once a countdown has run past zero. RunTest then counts it down before
					// running the next action.
					if(test.CurrentDelay < 0) test.CurrentDelay = ParseData();
					return test.CurrentAction+1;

				case ActionType.JumpToVariable:
					// Used with VariableSetCurrentAction to loop. For example, if the variable was
					// set at action 3, the jump re-runs action 3 and then continues from 4. An
					// index at or past the end finishes the test.
					return (int)test.Variable;

				case ActionType.SendMessage:
					// Calls the method named by Data on the test's own GameObject, so it reaches
					// helper components attached there.
					test.gameObject.SendMessage(Data);
					return test.CurrentAction+1;

				case ActionType.WaitForAction:
					// Stays on this action until CurrentAction is moved from outside, as
					// SoakTest.Advance does.
					return test.CurrentAction;

				case ActionType.SubTest:
					// Data is a format string that takes the truncated variable. For example,
					// "Level{0}" with Variable 3.6 pushes the test "Level3".
					var t1 = String.Format(Data, (int)test.Variable);
					PersistentObjectComponent<SoakTestRunner>.Instance.PushTestToStack(t1);
					return test.CurrentAction+1;

				case ActionType.SubTestIfVarPos:
					if(test.Variable > 0)
					{
						var t2 = String.Format(Data, (int)test.Variable);
						PersistentObjectComponent<SoakTestRunner>.Instance.PushTestToStack(t2);
					}
					return test.CurrentAction+1;

				case ActionType.SubTestIfVarZero:
					if(test.Variable == 0)
					{
						var t3 = String.Format(Data, (int)test.Variable);
						PersistentObjectComponent<SoakTestRunner>.Instance.PushTestToStack(t3);
					}
					return test.CurrentAction+1;

				case ActionType.SubTestIfVarNeg:
					if(test.Variable < 0)
					{
						var t4 = String.Format(Data, (int)test.Variable);
						PersistentObjectComponent<SoakTestRunner>.Instance.PushTestToStack(t4);
					}
					return test.CurrentAction+1;

				case ActionType.RecordVariable:
					Value val = (Value)test.Variable;
					// Stores the value under the key in Data and overwrites any earlier value.
					PersistentObjectComponent<SoakTestRunner>.Instance.TestValues[Data] = val;
					return test.CurrentAction+1;

				case ActionType.VariableSetFromProfile:
					// Keys are matched without regard to case. An unknown key leaves Variable
					// unchanged.
					string data = Data.ToLower();
					if(data == "energy") 	   { test.Variable = Profile.PlayerProfile.Energy.Current;        }
					else if(data == "tokens")  { test.Variable = Profile.PlayerProfile.Tokens.Current; 		  }
					else if(data == "currency"){ test.Variable = Profile.PlayerProfile.Currency.Current;      }
					else if(data == "monster.id")    {test.Variable = Profile.PlayerProfile.CurrentMonsterIndex; }
					else if(data == "monster.level") {test.Variable = Profile.PlayerProfile.Monster.Level;       }
					else if(data == "city.level")    {test.Variable = Profile.PlayerProfile.City.Level;          }
					return test.CurrentAction+1;
			}

			// Every declared member returns above, so only a value outside the enum reaches this
			// line.
			return test.CurrentAction+1;
		}
	}
}
