/*
 * Shows and hides one origin effect and two destination effects through public methods, and hides
 * all three in Awake.
 */
using UnityEngine;

public class TriggerFX : MonoBehaviour
{
    public GameObject OrigFX01;
    public GameObject DestFX01;
    public GameObject DestFX02;

    public void StartOriginFX()
    {
        OrigFX01.SetActive (true);

    }
    
    public void StartDestinationFX()
    {
        DestFX01.SetActive (true);
        DestFX02.SetActive (true);
    }
    
    public void StopOriginFX()
    {
        OrigFX01.SetActive (false);        
    }
    
    public void StopDestinationFX()
    {
        DestFX01.SetActive (false);
        DestFX02.SetActive (false);
    }
    
    void Awake()
    {
        // Awake runs before any Start, so the effects begin hidden even if they were saved as
        // active.
        OrigFX01.SetActive (false);
        DestFX01.SetActive (false);
        DestFX02.SetActive (false);
    }
}
