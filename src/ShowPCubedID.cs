/*
 * On enable, shows the player's PCubedID in the attached Text, or leaves the text empty when the
 * ID is 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Profile;

[RequireComponent(typeof(Text))]
public class ShowPCubedID : MonoBehaviour
{
    void OnEnable()
    {
        var pcubedId = PlayerProfile.PCubed.PCubedID;
        gameObject.GetComponent<Text>().text = (pcubedId != 0) ? pcubedId.ToString() : string.Empty;
    }
}
