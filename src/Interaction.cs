/*
 * Runtime record for one spawned interaction: the attack card and parameter asset are fixed at
 * construction, and the spawn time (zero at first), position, sequence step and index can be set
 * later.
 */
using System;
using UnityEngine;

public class Interaction
{
	public Interaction(Data.AttackCard card, InteractionParams param)
	{
		Card = card;
		InteractionParams = param;
		SpawnTime = 0f;
	}

	public float SpawnTime { get; set; }
	public Vector3 Position { get; set; }
	public Data.AttackCard Card { get; private set; }
	public InteractionParams InteractionParams { get; private set; }
	public InteractionSequence.Step InteractionSequenceStep { get; set; }
	public int Index { get; set; }
}
