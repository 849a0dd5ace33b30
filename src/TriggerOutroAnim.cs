/*
 * A and B fire the outro and intro triggers on this object's Animator, and both nodes are set
 * active every frame.
 */
using UnityEngine;

public class TriggerOutroAnim : MonoBehaviour
{
    private Animator anim;

    public GameObject Node01;
    public GameObject Node02;
    // Use this for initialization
    void Start()
    {
        // Needs an Animator on this same object for the key triggers to work.
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            anim.SetTrigger("TriggerOutro");
        }

        if (Input.GetKeyDown(KeyCode.B))
        {
            anim.SetTrigger("TriggerIntro");
        }

        // Because this runs every frame, anything that deactivates these nodes elsewhere lasts
        // only until the next Update.
        Node01.SetActive(true);
        Node02.SetActive(true);

    }
}
