/*
 * Minigame in which the player ring grows from PlayerScaleStart toward PlayerScaleEnd over MaxTime
 * while drifting by the asset's Velocity, with the target ring following it. Accuracy is full when
 * the player scale lies between the target scale times ZoneLine and the target scale. Outside that
 * band, accuracy drops by the raw scale gap. When the growth reaches its end, input stops as a
 * failure.
 */
using UnityEngine;

public class OneTouch : InteractionComponent 
{
	private float m_expandTimer;
	
	protected override void Initialise()
	{
		m_expandTimer = 0;
		Player.transform.localScale = Player.transform.localScale.SetAll(Interaction.InteractionParams.Data.PlayerScaleStart);
		
		Target.transform.localScale = Target.transform.localScale.SetAll(Interaction.InteractionParams.Data.TargetScale);
		// The texture offset's y follows ZoneLine: a ZoneLine of 0.8 gives 0.1.
		Target.gameObject.GetComponent<Renderer>().material.SetTextureOffset("_ClipAlpha", new Vector2(1f, (0.5f - (Interaction.InteractionParams.Data.ZoneLine * 0.5f))));
		
		// These add to the prefab's local positions, so the spawn Position acts as an offset
		// rather than an absolute placement.
		Player.transform.localPosition += Interaction.Position;
		Target.transform.localPosition += Interaction.Position;
	}

	private void Update()
	{
		if (!IsActive) return;
		
		m_expandTimer += Time.deltaTime * SpeedMultiplier / MaxTime;
		
		float scale;
		if (Interaction.InteractionParams.ScaleCurve == null)
			scale = m_expandTimer;
		else
			scale = Interaction.InteractionParams.ScaleCurve.Evaluate(m_expandTimer);
		float playerScale = Mathf.Lerp(Interaction.InteractionParams.Data.PlayerScaleStart, Interaction.InteractionParams.Data.PlayerScaleEnd, scale);
		
		Player.transform.localScale = Player.transform.localScale.SetAll(playerScale);
		
		// StopInput clears IsActive, but the movement below still runs for this frame.
		if (m_expandTimer >= 1f) 
		{
			StopInput(false);
		}	
		
		Player.transform.localPosition += Interaction.InteractionParams.Data.Velocity * Time.deltaTime;
		// The target copies the player's world x and y and keeps its own z, so the two stay
		// centred together.
		Target.transform.position = new Vector3(Player.transform.position.x, Player.transform.position.y, Target.transform.position.z);
	}

	protected override void OnInputStarted() 
	{
		
	}

	public override float CalculateAccuracy()
	{
		float accuracy = 0;
		
		// Example: a target scale of 1 and a ZoneLine of 0.8 make the band 0.8 to 1; a player at
		// 1.1 or at 0.7 scores 0.9.
		float lowerBounds = Target.transform.localScale.x * Interaction.InteractionParams.Data.ZoneLine;
		
		if (Player.transform.localScale.x <= Target.transform.localScale.x && Player.transform.localScale.x >= lowerBounds)
		{
			accuracy = 1;
		}
		else if (Player.transform.localScale.x > Target.transform.localScale.x)
		{
			accuracy = 1 - Mathf.Abs(Player.transform.localScale.x - Target.transform.localScale.x);
		}
		else if (Player.transform.localScale.x < lowerBounds)
		{
			accuracy = 1 - Mathf.Abs(Player.transform.localScale.x - lowerBounds);
		}

		return accuracy;
	}
}
