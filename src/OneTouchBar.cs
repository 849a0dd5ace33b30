/*
 * Minigame in which the player marker sweeps once from the track's negative end to its positive
 * end over MaxTime, with the zone placed at fraction ZoneLine along the track. Initialise
 * positions both. Update moves the player and stops input as a failure when the sweep ends.
 * CalculateAccuracy scores the player's distance from the zone, scaled by how much track lies on
 * that side.
 */
using UnityEngine;

public class OneTouchBar : InteractionComponent 
{
	public GameObject ZoneA;
	public GameObject PlayerMesh;
	
	private float m_expandTimer;
	
	protected override void Initialise()
	{
		m_expandTimer = 0f;
		// Half-length of the track, which spans the Target's x plus or minus this value.
		float maxPlayerX = Target.transform.localScale.x / Target.transform.localScale.z * 2f;
		
		// Example: a Target at x 0 with a half-length of 2 and a ZoneLine of 0.75 puts the zone
		// centre at 1.
		ZoneA.transform.localPosition = new Vector3(Target.transform.localPosition.x - maxPlayerX + ((maxPlayerX * 2f) * Interaction.InteractionParams.Data.ZoneLine), Target.transform.localPosition.y, ZoneA.transform.localPosition.z);
		ZoneA.transform.localScale = new Vector3(Interaction.InteractionParams.Data.TargetScale, ZoneA.transform.localScale.y, ZoneA.transform.localScale.z);
		
		Player.transform.localPosition = new Vector3(Target.transform.localPosition.x - maxPlayerX, Target.transform.localPosition.y, Player.transform.localPosition.z);
	}

	private void Update()
	{
		if (!IsActive) return;
		
		// One sweep takes MaxTime divided by SpeedMultiplier seconds.
		m_expandTimer += Time.deltaTime * SpeedMultiplier / MaxTime;
		
		float scale;
		if (Interaction.InteractionParams.ScaleCurve == null)
			scale = m_expandTimer;
		else
			scale = Interaction.InteractionParams.ScaleCurve.Evaluate(m_expandTimer);
		
		float maxPlayerX = Target.transform.localScale.x / Target.transform.localScale.z * 2f;
		float x = Target.transform.localPosition.x - maxPlayerX + ((maxPlayerX * 2f) * scale);
		
		Player.transform.localPosition = new Vector3(x, Target.transform.localPosition.y, Player.transform.localPosition.z);

		if (m_expandTimer >= 1f) 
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
		
		float maxPlayerX = Target.transform.localScale.x / Target.transform.localScale.z * 2f;
		
		// The zone's half-width is its scale times the half-length: a scale of 0.25 with a
		// half-length of 2 gives the range 0.5 to 1.5.
		float lowerZoneBounds = ZoneA.transform.localPosition.x - (ZoneA.transform.localScale.x * 0.5f * maxPlayerX * 2f);
		float upperZoneBounds = ZoneA.transform.localPosition.x + (ZoneA.transform.localScale.x * 0.5f * maxPlayerX * 2f);
		
		if (Player.transform.localPosition.x >= lowerZoneBounds && Player.transform.localPosition.x <= upperZoneBounds)
		{
			accuracy = 1f;
		}
		else 
		if (Player.transform.localPosition.x < lowerZoneBounds)
		{
			float diff = Mathf.Abs(Player.transform.localPosition.x - lowerZoneBounds);
			// The divisor is the track length from the negative end to the zone centre; example: a
			// half-length of 2 and a ZoneLine of 0.75 give 3, so a player at 0, which is 0.5
			// short, scores about 0.83.
			float maxDist = (Target.transform.localScale.x / Target.transform.localScale.z) * 4f * Interaction.InteractionParams.Data.ZoneLine;
			accuracy = 1f - (diff / maxDist);
		}
		else
		if (Player.transform.localPosition.x > upperZoneBounds)
		{
			float diff = Mathf.Abs(Player.transform.localPosition.x - upperZoneBounds);
			// On the positive side the divisor is the track length beyond the zone centre, which
			// is 1 in the example above.
			float maxDist = (Target.transform.localScale.x / Target.transform.localScale.z) * 4f * (1f - Interaction.InteractionParams.Data.ZoneLine);
			accuracy = 1f - (diff / maxDist);
		}
		
		return accuracy;
	}
}
