/*
 * Minigame in which the player bar's x scale changes each frame by an accelerating speed, and each
 * tap adds an amount that shifts from TapAmountStart to TapAmountEnd as the bar fills. The bar is
 * kept at 0 or above. Reaching the target's width and running out of MaxTime both stop input as
 * successful, so either ending computes accuracy.
 */
using UnityEngine;

public class Tapping : InteractionComponent 
{
	public GameObject TappingTimerTemplate;
	public GameObject TimerBarScaler;

	private float m_scaleSpeed;
	private float m_timer;
	
	protected override void Initialise()
	{
		m_scaleSpeed = Interaction.InteractionParams.Data.InitialScaleSpeed;
		m_timer = 0f;
		TappingTimerTemplate.SetActive(false);
		Player.transform.localScale = new Vector3(Interaction.InteractionParams.Data.PlayerScaleStart, 1f, Player.transform.localScale.z);
	}

	private void Update()
	{
		if (!IsActive) return;

		m_timer += Time.deltaTime;
		
		// The timer bar goes from 1 at the start to 0 at MaxTime.
		float fillAmount = (MaxTime - m_timer) / MaxTime;

		TimerBarScaler.transform.localScale = TimerBarScaler.transform.localScale        .SetX(fillAmount);
		m_scaleSpeed += (Interaction.InteractionParams.Data.ScaleAcceleration * SpeedMultiplier) * Time.deltaTime;
		
		float scaleToAdd = m_scaleSpeed * Time.deltaTime;
		
		if (Tapped())
		{
			// Ratio of player width to target width; above 0.8 the tap sound gets parameter 1.
			float powerPoint = Player.transform.localScale.x / Target.transform.localScale.x;
			scaleToAdd += Mathf.Lerp(Interaction.InteractionParams.Data.TapAmountStart, Interaction.InteractionParams.Data.TapAmountEnd, powerPoint);
			
			PersistentObjectComponent<AudioManager>.Instance.PlaySFXWithParameter("BattleAudio:SFX/Battle/Interactions/Tap", (powerPoint > 0.8f) ? 1 : 0);
		}
		
		Player.transform.localScale += new Vector3(scaleToAdd, 0f, 0f);
		
		if (Player.transform.localScale.x < 0)
		{
			Player.transform.localScale = Player.transform.localScale.SetX(0);
		}

		// Clamping to the target width makes a fill-up score exactly 1.
		if (Player.transform.localScale.x >= Target.transform.localScale.x)
		{
			Player.transform.localScale = Player.transform.localScale.SetX(Target.transform.localScale.x);
			StopInput(true);
		}
		
		// If the fill-up already stopped input in this frame, this second call is ignored by
		// StopInput's IsActive guard.
		if (m_timer >= MaxTime)
		{
			StopInput(true);
		}
	}

	private bool Tapped()
	{
		// True on the frame the first touch begins or mouse button 0 goes down.
		return (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) || Input.GetMouseButtonDown(0);
	}
	
	protected override void OnInputStarted() 
	{
		
	}

	public override float CalculateAccuracy()
	{
		// The score loses the raw width gap: a target of 1 and a player of 0.6 give 0.4.
		return 1f - Mathf.Abs(Target.transform.localScale.x - Player.transform.localScale.x);
	}
}
