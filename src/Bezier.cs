/*
 * Evaluates a curve from its control points by repeated linear blending (de Casteljau's method),
 * with time clamped to 0..1.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bezier
{
	public Bezier(int order)
	{
		Points = new Vector3[order];
	}

	private Vector3[] Points { get; set; }
	
	public Vector3 this[int index]
	{
		set 
		{ 
			Points[index] = value;
		}
	}
	
	public Vector3 Get(float time)
	{
		time = Mathf.Clamp(time, 0f, 1f);

		List<Vector3> Vertices = new List<Vector3>(Points);
		while(Vertices.Count > 1)
		{
			for(int i = 1; i < Vertices.Count; ++i)
			{
				// Point i is still unblended when read here, because only point i-1 has been
				// written so far in this pass.
				Vertices[i-1] = Vector3.Lerp(Vertices[i-1], Vertices[i], time);
			} 
			Vertices.RemoveLast();
		}
		return Vertices[0];
	}
}
