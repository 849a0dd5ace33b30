/*
 * Holds one parsed reward pack: fixed GameRewards, randomly drawn GachaRewards with flags for
 * which rarities could appear, and the rank and tier a leaderboard reward was earned at.
 */
using System.Collections.Generic;
using UnityEngine;

public class RewardInfo
{
    public int Tier { get; set; }
    public long Rank{ get; set; }
    public int League{ get; set; }

    public List< GameReward > GameRewards { get; set; }    
    public List< GameReward > GachaRewards { get; set; }    

    public bool ChanceOfBronze {get; set; }
    public bool ChanceOfSilver {get; set; }
    public bool ChanceOfGold {get; set; }
    public bool ChanceOfDiamond {get; set; }

    public int NumberOfChanceCards { get; set; }
    
    public const int TopTier = 1;
}
