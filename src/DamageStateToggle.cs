/*
 * Debug keys for this object's renderer: it is hidden at start, W shows it, and D or R hide it
 * again.
 */
using UnityEngine;

public class DamageStateToggle : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Starts hidden, so only the W key reveals it.
        gameObject.GetComponent<Renderer>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.W))
        {
            gameObject.GetComponent<Renderer>().enabled = true;

        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }
    }
}
