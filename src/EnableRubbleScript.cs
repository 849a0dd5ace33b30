/*
 * Hides every active rubble mesh under this object and stops debris emission at start; pressing D
 * shows the meshes again and turns emission back on.
 */
using UnityEngine;

public class EnableRubbleScript : MonoBehaviour
{
	public ParticleSystem DebrisParticles;
	
	
	void Start()
	{
		// By default GetComponentsInChildren includes this object and only active children, so
		// renderers on inactive children are not hidden here.
		MeshRenderer[] rendererArray = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach(MeshRenderer Renderer in rendererArray )
        {
            Renderer.enabled = false;
        }
		DebrisParticles.enableEmission = false;
	}
	
	// Update is called once per frame
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.D))
		{
			MeshRenderer[] rendererArray = gameObject.GetComponentsInChildren<MeshRenderer>();
			foreach( MeshRenderer Renderer in rendererArray )
			{
				Renderer.enabled = true;
				DebrisParticles.enableEmission = true;
			}
			
			
		}
	}
}
