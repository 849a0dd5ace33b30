/*
 * Cycles through Objects on each OnClick, activating only the one at CurrentIndex and invoking
 * OnToggleChanged. Enabling resets the index to DefaultCurrentIndex. The setter wraps with modulo,
 * so three objects go 0, 1, 2, 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class ToggleObject : MonoBehaviour
{
	public GameObject[] 	Objects;
	public UnityEvent		OnToggleChanged;
	public int 				DefaultCurrentIndex = 0;

	protected int			m_currentIndex;
	public virtual int 		CurrentIndex
	{
		get { return m_currentIndex; }
		protected set { m_currentIndex = value % Objects.Length; }
	}

	private void OnEnable()
	{
		m_currentIndex = DefaultCurrentIndex;
		UpdateObjects();
		OnToggleChanged.Invoke();
	}

	public void OnClick()
	{
		CurrentIndex++;
		UpdateObjects();
		OnToggleChanged.Invoke();
	}

	private void UpdateObjects()
	{
		foreach(GameObject obj in Objects)
		{
			obj.SetActive(false);
		}

		Objects[CurrentIndex].SetActive(true);
	}
}
