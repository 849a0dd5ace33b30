/*
 * On enable, sets the attached Image to the matchmaking portrait of the player's current monster,
 * taken from the graphics library.
 */
using UnityEngine;
using UnityEngine.UI;
using Profile;

[RequireComponent(typeof(Image))]
public class ShowMatchmakingMonster : MonoBehaviour
{
    public MonsterGraphicsLibrary MonsterGraphicsLibrary;

    void OnEnable()
    {
        GetComponent<Image>().sprite = MonsterGraphicsLibrary[PlayerProfile.Monster.MonsterID].MatchmakingPortrait;
    }
}
