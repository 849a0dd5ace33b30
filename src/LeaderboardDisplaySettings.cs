/*
 * Holds three inspector-set appearance sets for leaderboard rows: one for the player's row, one
 * for top-section rows and one for all other rows.
 */
using UnityEngine;

public class LeaderboardDisplaySettings : MonoBehaviour {

    [System.Serializable]
    public class PopulationData
    {
        public bool EnableStripes;
        public bool EnableGleam;
        public Color BackgroundColor;
        public Color BorderColor;
        public Color TextColor;
        public Color TextShadow;
    }

    /// <summary>
    /// GenericPopulator chooses Player over Top whenever a row is the current user.
    /// </summary>
    public PopulationData Player;
    public PopulationData Regular;
    public PopulationData Top;

}
