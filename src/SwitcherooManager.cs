/*
 * Plays the blocked-switcheroo sound and spawns a copy of its template under this object,
 * optionally setting its text and playing its animator states.
 */
using UnityEngine;

using UnityEngine.UI;

public class SwitcherooManager : MonoBehaviour
{
    public Transform Container;
    public GameObject SwitcherooBlockedTemplate;

    public void PlaySwitcherooBlocked()
    {
        PersistentObjectComponent<AudioManager>.Instance.PlaySFX("BattleAudio:SFX/UI/Cards/Double Switcheroo");
        PlaySwitcherooAttaboy(SwitcherooBlockedTemplate, "switcharoo_blocked", null);
    }

    private void PlaySwitcherooAttaboy(GameObject template, string animation, string damage)
    {
        GameObject obj = GameObject.Instantiate(template) as GameObject;
        obj.transform.SetParent(this.gameObject.transform, false);
        obj.SetVisible(true);

        // With null damage, as in the blocked case, the template's text is left as it is.
        if(damage != null)
        {
            // Set the text
            Text attaboyText = obj.GetComponentInChildren<Text>();
            attaboyText.text = damage;
        }

        Animator animator = obj.GetComponentInChildren<Animator>();
        animator.Play(animation);
        animator.Play("translate");
    }
}
