/*
 * A two-state ToggleObject: CurrentIndex is kept at 0 or 1, and each set invokes OnToggleFalse for
 * 0 or OnToggleTrue for 1, before OnClick switches the objects.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class BooleanToggleObject : ToggleObject
{
	public UnityEvent		OnToggleTrue;
	public UnityEvent		OnToggleFalse;

	public override int 	CurrentIndex
	{
		get 
		{ 
			return m_currentIndex; 
		}
		protected set 
		{ 
			m_currentIndex 	= value % 2; 
			if(m_currentIndex == 0)
			{
				OnToggleFalse.Invoke();
			}
			else
			{
				OnToggleTrue.Invoke();
			}
		}
	}
}
