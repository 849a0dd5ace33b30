/*
 * Parses the outcome of a submitted match: CreateFromDataTree reads four required long values from
 * a server dictionary and returns null if any lookup fails, otherwise a filled instance. ToString
 * formats the four values for logging.
 */
using System.Collections.Generic;
using MelriLor.PCubed;

//This is what comes back from the match endpoint
public class MatchResultDescription
{
    /// <summary>
    /// These are public fields, so callers can change them after creation.
    /// </summary>
    public long UserRankBefore;
    public long UserRankAfter;
    public long UserPointsWon;
    public long OpponentPointsStolen;

    public static MatchResultDescription CreateFromDataTree( IDictionary<string, object> dataTree )
    {
        long userRankBefore;
        long userRankAfter;
        long userPointsWon;
        long opponentPointsStoleon;

        // Short-circuit evaluation stops at the first failed lookup, and the remaining out values
        // are never used on the null path.
        if (
            !Helpers.TryGetTypedValue(dataTree, "user_rank_before", out userRankBefore) ||
            !Helpers.TryGetTypedValue(dataTree, "user_rank_after", out userRankAfter) ||
            !Helpers.TryGetTypedValue(dataTree, "user_points_won", out userPointsWon) ||
            !Helpers.TryGetTypedValue(dataTree, "opp_points_stolen", out opponentPointsStoleon)
            )
            return null;


        return new MatchResultDescription
        {
            UserRankBefore = userRankBefore, 
            UserRankAfter = userRankAfter,
            UserPointsWon = userPointsWon, 
            OpponentPointsStolen = opponentPointsStoleon
        };
    }

    public override string ToString()
    {
        return string.Format("[MatchResultDescription: UserRankBefore={0}, UserRankAfter={1}, UserPointsWon={2}, OpponentPoinstStolen={3}]",
            UserRankBefore, UserRankAfter, this.UserPointsWon, this.OpponentPointsStolen);
    }
}
