/*
 * Debug keys blend this object's material colour: W moves towards light grey over 0.35 s, D
 * towards mid grey over 0.25 s, and R returns to white at once. Each key queues a transition that
 * starts from the colour at that moment. Every frame advances all queued transitions and removes
 * those that have finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetMaterialColour : MonoBehaviour
{
    private List<LerpParameters> Lerpers;

    private class LerpParameters
    {
        public Color From { get; set; }
        public Color To { get; set; }

        public float Duration { get; set; }
        public float ElapsedTime { get; set; }
    }

    // Use this for initialization
    void Start()
    {
        Lerpers = new List<LerpParameters>();

        // Starting from white lets R return to the first colour.
        gameObject.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.W))
        {
            LerpParameters lerpParams = new LerpParameters();
            lerpParams.From = gameObject.GetComponent<Renderer>().material.color;
            lerpParams.To = new Color(0.75f, 0.75f, 0.75f);
            lerpParams.Duration = 0.35f;
            lerpParams.ElapsedTime = 0.0f;

            Lerpers.Add(lerpParams);
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            LerpParameters lerpParams = new LerpParameters();
            lerpParams.From = gameObject.GetComponent<Renderer>().material.color;
            lerpParams.To = new Color(0.5f, 0.5f, 0.5f);
            lerpParams.Duration = 0.25f;
            lerpParams.ElapsedTime = 0.0f;

            Lerpers.Add(lerpParams);
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            LerpParameters lerpParams = new LerpParameters();
            lerpParams.From = gameObject.GetComponent<Renderer>().material.color;
            lerpParams.To = new Color(1.0f, 1.0f, 1.0f);
            // With zero duration, ElapsedTime / 0 is positive infinity, which is clamped to 1, so
            // the colour snaps to white and the transition is removed in the same frame.
            lerpParams.Duration = 0.0f;
            lerpParams.ElapsedTime = 0.0f;

            Lerpers.Add(lerpParams);
        }

        List<LerpParameters> CompletedLerpers = new List<LerpParameters>();
        foreach (LerpParameters lerp in Lerpers)
        {
            lerp.ElapsedTime += Time.deltaTime;
            // For example, W pressed from white: after 0.175 s, t = 0.175 / 0.35 = 0.5, which
            // gives a grey of 0.875.
            float t = Mathf.Clamp(lerp.ElapsedTime / lerp.Duration, 0.0f, 1.0f);
            // When transitions overlap, each one writes the colour in turn, so the one queued last
            // decides what is shown that frame.
            gameObject.GetComponent<Renderer>().material.color = Color.Lerp(lerp.From, lerp.To, t);

            if (lerp.ElapsedTime >= lerp.Duration)
            {
                CompletedLerpers.Add(lerp);
            }
        }

        // Removal is done in a second pass because changing a List during foreach throws
        // InvalidOperationException.
        foreach (LerpParameters lerp in CompletedLerpers)
        {
            Lerpers.Remove(lerp);
        }
    }
}
