/*
 * Keyboard test harness for building damage. H, L, D and S fire matching triggers on both building
 * animators and the camera, and set which of HIT, LOWHP and DEFEAT are shown. The stages build up,
 * so D keeps LOWHP on along with DEFEAT. S clears all three and resets the camera.
 */
using UnityEngine;
using System.Collections;

public class DestroyBuildingScript : MonoBehaviour
{
    public GameObject HIT;
    public GameObject LOWHP;
    public GameObject DEFEAT;
    public Animator ProtoBuildingAnims;
    public Animator ProdBuildingAnims;
    public Animator CameraAnim;

    // Use this for initialization
    void Start()
    {
        // All three stage objects start hidden, so only the keys reveal them.
        HIT.SetActive(false);
        LOWHP.SetActive(false);
        DEFEAT.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.H))
        {
            ProtoBuildingAnims.SetTrigger("TriggerHit01");
            ProdBuildingAnims.SetTrigger("TriggerHit01");
            CameraAnim.SetTrigger("TriggerCameraShake00");
            HIT.SetActive(true);
        }

        if (Input.GetKeyDown(KeyCode.L))
        {
            ProtoBuildingAnims.SetTrigger("TriggerLowHP01");
            ProdBuildingAnims.SetTrigger("TriggerLowHP01");
            CameraAnim.SetTrigger("TriggerCameraShake00");
            // Low HP replaces the hit effect instead of adding to it.
            HIT.SetActive(false);
            LOWHP.SetActive(true);
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            ProtoBuildingAnims.SetTrigger("TriggerDefeat01");
            ProdBuildingAnims.SetTrigger("TriggerDefeat01");
            CameraAnim.SetTrigger("TriggerCameraShake00");
            HIT.SetActive(false);
            // Defeat keeps the low HP object visible as well.
            LOWHP.SetActive(true);
            DEFEAT.SetActive(true);
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            ProtoBuildingAnims.SetTrigger("TriggerSetup");
            ProdBuildingAnims.SetTrigger("TriggerSetup");
            // The reset uses a camera trigger of its own rather than the shake trigger.
            CameraAnim.SetTrigger("CameraReset");
            HIT.SetActive(false);
            LOWHP.SetActive(false);
            DEFEAT.SetActive(false);
        }
    }

    /// <summary>
    /// Waits the given seconds and then activates Obj. It has to be run through StartCoroutine, and
    /// Obj must still exist when the wait ends.
    /// </summary>
    IEnumerator ActivateObjectWithDelay(GameObject Obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        Obj.SetActive(true);
    }
}
