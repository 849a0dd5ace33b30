/*
 * Sets the attached Image to a prize tier sprite on enable. TopPrize always uses tier 0. The other
 * two modes use a tier derived from the player's latest leaderboard rank, and only when the player
 * is registered; otherwise the Image keeps its existing sprite.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ShowPrizeTierTexture : MonoBehaviour
{
    public enum ShowPrizeTier
    {
        TopPrize = 0,
        PlayersCurrentPrize,
        NextPrize
    };

    public ShowPrizeTier PrizeTierToShow;
    

    void OnEnable()
    {
        Image prizeTierImage = gameObject.GetComponent<Image>();

        if (PrizeTierToShow == ShowPrizeTier.TopPrize)
        {
            prizeTierImage.sprite = PersistentObjectComponent<PrizeTierTextures>.Instance.GetPrizeTierTexture(0);
        }
        else if (PersistentObjectComponent<OnlineState>.Instance.IsRegisteredInCurrentLeaderboard())
        {
            long rank = PersistentObjectComponent<LeaderboardsCache>.Instance.LatestUserScore.Rank;
            int prizeTierNumber = PersistentObjectComponent<RewardTierManager>.Instance.GetRewardTierNumber((int)rank);

            if (PrizeTierToShow == ShowPrizeTier.PlayersCurrentPrize)
            {
                prizeTierImage.sprite = PersistentObjectComponent<PrizeTierTextures>.Instance.GetPrizeTierTexture(prizeTierNumber);
            }
            else if (PrizeTierToShow == ShowPrizeTier.NextPrize)
            {
                // Tier 0 is the top prize, so the next prize is one number lower, clamped at 0:
                // tier 3 shows tier 2, and tier 0 stays 0.
                --prizeTierNumber;

                if (prizeTierNumber < 0)
                    prizeTierNumber = 0;

                prizeTierImage.sprite = PersistentObjectComponent<PrizeTierTextures>.Instance.GetPrizeTierTexture(prizeTierNumber);
            }
        }
    }
}
