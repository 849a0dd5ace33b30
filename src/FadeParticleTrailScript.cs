/*
 * On D, records a colour transition from the particle renderer's current material colour to
 * half-transparent grey over a quarter second, in a list kept per component.
 */
using UnityEngine;
using System.Collections.Generic;

public class FadeParticleTrailScript : MonoBehaviour
{
    private List<LerpParameters> Lerpers = new List<LerpParameters>();
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.D))
        {
            LerpParameters lerpParams = new LerpParameters();

            // Reading .material gives this renderer its own copy of the material, so the shared
            // asset is not changed.
            lerpParams.From = GetComponent<ParticleSystem>().GetComponent<Renderer>().material.color;
            // An alpha of 0.5 makes the target colour half transparent.
            lerpParams.To = new Color(0.75f, 0.75f, 0.75f, 0.5f);
            lerpParams.Duration = 0.25f;
            lerpParams.ElapsedTime = 0.0f;

            Lerpers.Add(lerpParams);
        }
    }

    
    /// <summary>
    /// One transition: the start and end colours, its length in seconds and the time already run.
    /// </summary>
    private class LerpParameters
    {
        public Color From { get; set; }
        public Color To { get; set; }

        public float Duration { get; set; }
        public float ElapsedTime { get; set; }
    }
}
