/*
 * Links a UI Button on the same object to AndroidBackButton. The listener joins the back-button
 * stack while it is enabled, so stack order follows the order in which listeners became enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidBackButtonListener : MonoBehaviour
{ 
	private Button m_buttonToInvoke;
	private AndroidBackButton m_androidBackButton;

	// Use this for initialization
	void Awake()
	{
		m_buttonToInvoke = GetComponent<Button>(); 
		// Awake runs before OnEnable, so this reference exists by the time the listener registers.
		m_androidBackButton = PersistentObjects.Instance.GetComponent<AndroidBackButton>();
	}
	
	void OnEnable()
	{
		m_androidBackButton.RegisterBackButton(this);	
	}

	void OnDisable()
	{
		m_androidBackButton.DeRegisterBackButton(this);
	} 

	public bool OnButtonPressed()
	{	
		// Stays true when there is no Button, so a listener without one is simply removed on the
		// next back press. It becomes false, keeping the listener on top for a retry, when the
		// button can't be clicked or the input shield is up.
		bool destroy = true;
		if (m_buttonToInvoke != null)
		{ 	
			bool isInteractable = m_buttonToInvoke.interactable && m_buttonToInvoke.isActiveAndEnabled;
			bool inputShieldEnabled = InputShield.IsInputShieldEnabled();
			
			if (isInteractable && !inputShieldEnabled)
			{
				m_buttonToInvoke.onClick.Invoke();
				destroy =  true;
			}
			else
			{
				destroy = false;
				Debug.Log("Cant go back right now.");
			}
		}
		
		return destroy;
	}
}
