/*
 * Reacts to the outcome of a monster unlock. Success fires a monster animation trigger and shows
 * an unlock effect that Invoke hides after VFXDelay seconds. Failure fires an insufficient-tokens
 * trigger on the ButtonTrigger, which is fetched once and then cached.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonBuyMonster : MonoBehaviour
{
	public Text PriceText;
	
	public MonsterAnimationTrigger MonsterAnimTrigger;
	public string TriggerName;

	public GameObject UnlockVFX;
	public float VFXDelay;

	public string text { get { return PriceText.text; } set { PriceText.text = value; } }
	
	private ButtonTrigger m_buttonTrigger;
	
	public void OnUnlockSuccess()
	{
		MonsterAnimTrigger.SetTrigger(TriggerName);
		
		UnlockVFX.SetActive(true);
		Invoke("DisableVFX", VFXDelay);

	}
	
	public void OnUnlockFailed()
	{
		if (m_buttonTrigger == null)
		{
			m_buttonTrigger = GetComponent<ButtonTrigger>();
		}
		m_buttonTrigger.SetTrigger("insufficient_tokens.enter");
	}

	void DisableVFX()
	{
		UnlockVFX.SetActive(false);
	}
}
