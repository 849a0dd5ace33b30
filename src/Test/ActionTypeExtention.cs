/*
 * Sorts SoakAction.ActionType values by where they fall in the enum's declared order. Moving or
 * inserting enum members therefore changes which actions get a GameObject lookup and which carry
 * string or float data.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

using Object = UnityEngine.Object;

namespace Test
{
	public static class ActionTypeExtention
	{
		public static bool RequiresObject(this SoakAction.ActionType value)
		{
			return value <= SoakAction.ActionType.WaitForObject;
		}

		public static bool HasStringData(this SoakAction.ActionType value)
		{
			// Covers SetTrigger, SetText and WaitForState, every member from SendMessage on except
			// WaitForAction, and VariableCopyToTest.
			return (value >= SoakAction.ActionType.SetTrigger && value <= SoakAction.ActionType.WaitForState)
				 || (value >= SoakAction.ActionType.SendMessage && value != SoakAction.ActionType.WaitForAction)
				 || value == SoakAction.ActionType.VariableCopyToTest;
		}

		public static bool HasFloatData(this SoakAction.ActionType value)
		{
			return (value >= SoakAction.ActionType.VariableSetCurrentAction && value <= SoakAction.ActionType.VariableMultiply)
				 || value == SoakAction.ActionType.Delay;
		}
	}
}
