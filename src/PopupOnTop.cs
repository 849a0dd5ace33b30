/*
 * Keeps its object in front of its siblings and fires enter and exit triggers on the animator of
 * the object tagged UIRoot, tracking visibility so each trigger fires only on a change. Enabling
 * counts as visible, so Show fires EnterTrigger only after Hide.
 */
using UnityEngine;

public class PopupOnTop : MonoBehaviour
{
	public string EnterTrigger = "";
	public string ExitTrigger = "";
	private Animator m_rootAnimator;
	private bool m_visible;

	void Start()
	{
		Initialise();
	}

	void OnEnable()
	{
		transform.SetAsLastSibling();
		m_visible = true;
	}

	void OnDisable()
	{
		m_visible = false;
	}

	void Initialise()
	{
		// Looked up lazily because Show or Hide can run before Start.
		if( m_rootAnimator == null )
		{
			GameObject uiRoot = GameObject.FindGameObjectWithTag("UIRoot");
			m_rootAnimator = uiRoot.GetComponent<Animator>();

		}
	}

	public void Show()
	{
		Initialise();
		transform.SetAsLastSibling();

		if(!m_visible)
		{
			m_visible = true;
			m_rootAnimator.SetTrigger(EnterTrigger);
		}
	}

	public void Hide()
	{
		Initialise();
		if(m_visible)
		{
			m_rootAnimator.SetTrigger(ExitTrigger);
			m_visible = false;
		}
	}
}
