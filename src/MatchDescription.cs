/*
 * Describes one opponent offered by matchmaking and can only be built through CreateFromDataTree
 * from a parsed server dictionary. Outside code can change none of its properties except the
 * expiry, through UpdateExpiration. ValidUntil converts the raw epoch value with a helper, and
 * IsExpired compares that value to the current UTC time on every read.
 */
using System.Collections.Generic;
using MelriLor.PCubed;

/// Status of match is encoded in the timestamp.  It expires mostly, but also rejected.
public class MatchDescription
{
    public enum Result
    {
        Loss = -1,
        Draw = 0,
        Win = 1
    }

    public string ID { get; private set; }

    public long OpponentID { get; private set; }
    public bool OpponentIsRandom { get; private set; }

    public string UserState { get; private set; }

    public string Alias { get; private set; }
    public long Rank { get; private set; }
    public long ScoreForWin { get; private set; }
    public long ValidUntilRaw { get; private set; }

    public System.DateTime ValidUntil
    {
        get { return Helpers.EpochTimeToUTCTime(ValidUntilRaw); }
    }

    public bool IsExpired
    {
        get { return System.DateTime.UtcNow > ValidUntil; }
    }

	private MatchDescription()
	{
	}

    /// <summary>
    /// Returns null when match_id, opponent_id, rank, points_win or valid_until fails its typed
    /// lookup. Alias and user_state are read through the overload that passes null and are not
    /// checked, so a missing one does not reject the match and may leave that property null or
    /// empty.
    /// </summary>
    public static MatchDescription CreateFromDataTree( IDictionary<string, object> dataTree, bool randomOpponent )
    {
        string id;
        long opponentId;
        long rank;
        long scoreForWin;
        long validUntil;
        if (!Helpers.TryGetTypedValue(dataTree, "match_id", out id) ||
            !Helpers.TryGetTypedValue(dataTree, "opponent_id", out opponentId) ||
            !Helpers.TryGetTypedValue(dataTree, "rank", out rank) ||
            !Helpers.TryGetTypedValue(dataTree, "points_win", out scoreForWin) ||
            !Helpers.TryGetTypedValue(dataTree, "valid_until", out validUntil))
        {
            return null;
        }
        
		string alias;
		string userState;
        Helpers.TryGetTypedValue(dataTree, "alias", null, out alias);
        Helpers.TryGetTypedValue(dataTree, "user_state", null, out userState);

        // randomOpponent is stored exactly as passed; the dictionary is never consulted for it.
        return new MatchDescription
            {
                ID = id,
                OpponentID = opponentId,
                Rank = rank,
                ScoreForWin = scoreForWin,
                ValidUntilRaw = validUntil,
                UserState = userState,
                Alias = alias,
                OpponentIsRandom = randomOpponent
            };
    }

    public void UpdateExpiration(long newExpiration)
    {
        ValidUntilRaw = newExpiration;
    }
    
    public override string ToString()
    {
        return string.Format("[MatchDescription: ID={0}, OpponentID={1}, OpponentIsRandom={2}, UserState={3}, Alias={4}, Rank={5}, ScoreForWin={6}, ValidUntilRaw={7}, ValidUntil={8}, IsExpired={9}]",
            ID, OpponentID, OpponentIsRandom, UserState, Alias, Rank, ScoreForWin, ValidUntilRaw, ValidUntil, IsExpired);
    }
}
