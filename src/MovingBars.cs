/*
 * Minigame in which a player bar and a zone bar slide in opposite directions along a track and
 * reverse after each sweep until the total time runs out. Initialise sizes the zone from
 * TargetScale and places the player at the positive end and the zone at the negative end. Update
 * moves both bars and drains the timer bar, and CalculateAccuracy scores how far the player lies
 * from the zone. Timing out stops the round as a failure.
 */
using UnityEngine;

public class MovingBars : InteractionComponent 
{
	public GameObject ZoneA;
	public GameObject PlayerMesh;
	public GameObject TimerMesh;
	public GameObject TimerBarScaler;
	
	private float			m_expandTimer;
	private float			m_timer;
	private bool			m_doReverse;
	private float			m_targetScale;
	private float			m_totalTimeAllowed;
	
	protected override void Initialise()
	{
		m_expandTimer = 0f;
		m_doReverse = false;
		// The round lasts four sweeps: with a MaxTime of 2 it ends after 8 seconds.
		m_totalTimeAllowed = MaxTime * 4;
		
		// Half-length of the track in local units; example: a Target scale with x 1 and z 0.5
		// gives 4.
		m_targetScale = Target.transform.localScale.x / Target.transform.localScale.z * 2f;
		
		ZoneA.transform.localScale = new Vector3(Interaction.InteractionParams.Data.TargetScale, ZoneA.transform.localScale.y, ZoneA.transform.localScale.z);
		
		// The player starts inset from the positive end by its own scale fraction: a scale x of
		// 0.25 with a half-length of 4 puts it at 3.
		float x = m_targetScale - Player.transform.localScale.x * m_targetScale;
		Player.transform.localPosition = new Vector3(x, Target.transform.localPosition.y, Player.transform.localPosition.z);
		
		x = ZoneA.transform.localScale.x * m_targetScale - m_targetScale;
		ZoneA.transform.localPosition = new Vector3(x, Target.transform.localPosition.y, ZoneA.transform.localPosition.z);
	}

	private void Update()
	{
		if (!IsActive) return;
		
		// One sweep takes MaxTime divided by SpeedMultiplier seconds, while m_timer counts
		// unscaled time for the overall limit.
		m_expandTimer += Time.deltaTime * SpeedMultiplier / MaxTime;
		m_timer += Time.deltaTime;
		
		// Forcing 1 on timeout puts both bars at the end of the current sweep before StopInput
		// runs below.
		if (m_timer >= m_totalTimeAllowed)
		{
			m_expandTimer = 1f;
		}
		
		float fill = (m_totalTimeAllowed - m_timer) / m_totalTimeAllowed;
		TimerBarScaler.transform.localScale = new Vector3(fill, TimerBarScaler.transform.localScale.y, TimerBarScaler.transform.localScale.z);
		
		float scale;
		if (Interaction.InteractionParams.ScaleCurve == null)
			scale = m_expandTimer;
		else
			scale = Interaction.InteractionParams.ScaleCurve.Evaluate(m_expandTimer);
		
		// Reversed sweeps run the curve backwards, so the bars move back and forth instead of
		// jumping back to the start.
		if (m_doReverse)
			scale = 1f - scale;
		
		float x = m_targetScale - Player.transform.localScale.x * m_targetScale;
		float x2 = Player.transform.localScale.x * m_targetScale - m_targetScale;
		float playerX = Mathf.Lerp(x, x2, scale);
		
		float x3 = m_targetScale - ZoneA.transform.localScale.x * m_targetScale;
		float x4 = ZoneA.transform.localScale.x * m_targetScale - m_targetScale;
		// The zone uses 1 - scale, so it travels against the player.
		float zoneX = Mathf.Lerp(x3, x4, 1f - scale);
		
		Player.transform.localPosition = new Vector3(playerX, Target.transform.localPosition.y, Player.transform.localPosition.z);
		ZoneA.transform.localPosition = new Vector3(zoneX, Target.transform.localPosition.y, ZoneA.transform.localPosition.z);
		
		// Resets the sweep so the next one runs in the opposite direction.
		if (m_expandTimer >= 1f)
		{
			m_expandTimer = 0;
			m_doReverse = !m_doReverse;
		}
		
		if (m_timer >= m_totalTimeAllowed)
		{
			StopInput(false);
		}
	}

	protected override void OnInputStarted() 
	{
		
	}
	
	public override float CalculateAccuracy()
	{
		float accuracy = 0;
		
		// The zone's half-width is its scale times the track half-length.
		float lowerZoneBounds = ZoneA.transform.localPosition.x - (ZoneA.transform.localScale.x * m_targetScale);
		float upperZoneBounds = ZoneA.transform.localPosition.x + (ZoneA.transform.localScale.x * m_targetScale);
		
		if (Player.transform.localPosition.x >= lowerZoneBounds && Player.transform.localPosition.x <= upperZoneBounds)
		{
			accuracy = 1f;
		}
		else 
		if (Player.transform.localPosition.x < lowerZoneBounds)
		{
			float diff = Mathf.Abs(Player.transform.localPosition.x - lowerZoneBounds);
			// A gap outside the zone is divided by the full track length; example: a half-length
			// of 4 gives 8, so a gap of 2 scores 0.75. The result is not clamped at 0.
			float maxDist = (Target.transform.localScale.x / Target.transform.localScale.z) * 4f;
			accuracy = 1f - (diff / maxDist);
		}
		else
		if (Player.transform.localPosition.x > upperZoneBounds)
		{
			float diff = Mathf.Abs(Player.transform.localPosition.x - upperZoneBounds);
			float maxDist = (Target.transform.localScale.x / Target.transform.localScale.z) * 4f;
			accuracy = 1f - (diff / maxDist);
		}
		
		return accuracy;
	}
}
