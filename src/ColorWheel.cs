using UnityEngine;
/// <summary>
/// A timing mini game: a pointer spins around a wheel and accuracy depends on how close it stops to
/// the perfect zone.
/// </summary>
public class ColorWheel : InteractionComponent
{
	private const float MinRadialValue = 0.0f;
	private const float MaxRadialValue = 1.0f;

	private const float MinMeshOffsetValue = 0.5f;
	/// <summary>
	/// Reversed range: a full timer maps to offset 0 and an empty one to 0.5.
	/// </summary>
	private const float MaxMeshOffsetValue = 0.0f;

	public Transform PerfectZone;
	public MeshRenderer TargetMesh;
	public MeshRenderer TimerMesh;

	private float m_playerRotateParameter;
	private float m_targetRotateParameter;
	private float m_timer;
	
	private static float GetRadialValue(float percentage)
	{
		return Mathf.Lerp(MinRadialValue, MaxRadialValue, percentage);
	}

	private static float GetMeshOffset(float percentage)
	{
		return Mathf.Lerp(MinMeshOffsetValue, MaxMeshOffsetValue, percentage);
	}

	protected override void Initialise()
	{
		// ZoneLine is a fraction of the wheel that sizes the drawn target zone.
		TargetMesh.material.SetFloat("_angle", GetRadialValue(Interaction.InteractionParams.Data.ZoneLine));
		m_playerRotateParameter = 0.0f;
		m_targetRotateParameter = 0.0f;
		m_timer = 0.0f;
		if(Interaction.InteractionParams.Data.RandomRotation)
		{
			m_playerRotateParameter = Random.Range (MinRadialValue, MaxRadialValue);
			Player.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, m_playerRotateParameter * -360.0f));

			// The target starts half a turn from the player, e.g. player 0.8 gives target (0.8 +
			// 0.5) % 1 = 0.3.
			m_targetRotateParameter = ((m_playerRotateParameter + MinMeshOffsetValue) % MaxRadialValue);
			PerfectZone.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, m_targetRotateParameter * -360.0f));
		}

		Debug.Log ("Player Rotation: " + m_playerRotateParameter + ", Target Rotation: " + m_targetRotateParameter);
	}
	
	void Update()
	{
		if (!IsActive)
		{
			return;
		}

		m_timer += Time.deltaTime;

		// Runs from 1 down to 0 as the time limit is used up; it can go slightly below 0 on the
		// last frame.
		float timerPercent = (MaxTime - m_timer) / MaxTime;
		TimerMesh.material.mainTextureOffset = VectorExtensions.SetX(TimerMesh.material.mainTextureOffset, GetMeshOffset(timerPercent));

		// Rotate playerPivot to do the rotation thing

		m_playerRotateParameter += Time.deltaTime * SpeedMultiplier / Interaction.InteractionParams.Data.RotationTime;
		// Kept in [0, 1) so a turn maps to 0 to 360 degrees; the negative factor makes the
		// rotation clockwise.
		m_playerRotateParameter = m_playerRotateParameter % MaxRadialValue;
		Player.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, m_playerRotateParameter * -360.0f));

		if(m_timer >= MaxTime)
		{
			StopInput (false);
		}
	}

	protected override void OnInputStarted()
	{
	}

	/// <summary>
	/// Returns 1 inside the zone and falls linearly to 0 at the point opposite the target.
	/// </summary>
	public override float CalculateAccuracy()
	{
		float penalty = 0.0f;
		// Half of ZoneLine on each side, e.g. ZoneLine 0.2 gives tolerance 0.1.
		float tolerance = Interaction.InteractionParams.Data.ZoneLine * MinMeshOffsetValue;
		// need to calculate whether we are left or right of the target
		float relativeRotation = ((m_playerRotateParameter - m_targetRotateParameter + MaxRadialValue) % MaxRadialValue);
				
		if (relativeRotation <= tolerance || relativeRotation >= (MaxRadialValue - tolerance))
		{
			// required to cope with zero crossing
			penalty = MaxRadialValue;
		}
		else if (relativeRotation < MinMeshOffsetValue)
		{
			// linearly interpolate to zero where we are at the edge of tolerance, to one at MinMeshOffsetValue
			penalty = (relativeRotation - tolerance) / (MinMeshOffsetValue - tolerance);
			
			// invert the penalty to return accuracy
			penalty = 1.0f - penalty;
		}
		else
		{
			// linearly interpolate to one where we are at MinMeshOffsetValue, to zero at 1-tolerance
			penalty = (MaxRadialValue - tolerance - relativeRotation) / (MinMeshOffsetValue - tolerance);
			
			// invert the penalty to return accuracy
			penalty = 1.0f - penalty;
		}
		
		return penalty;
	}
}
