// Stand-in for MelriLor.PCubed.Services.LeaderboardService (SDK not present): ranked scores read from the local server stand-in.
using System.Collections.Generic;
using System.Linq;

namespace MelriLor.PCubed.Services
{
    /// <summary>
    /// One row of a leaderboard.
    /// </summary>
    public class LeaderboardScore
    {
        /// <summary>Server user id.</summary>
        public long UserID { get; private set; }

        /// <summary>Rank, 1 is best.</summary>
        public long Rank { get; private set; }

        /// <summary>Points.</summary>
        public long Score { get; private set; }

        /// <summary>The user's alias.</summary>
        public string Alias { get; private set; }

        /// <summary>The user's public state string.</summary>
        public string PublicUserState { get; private set; }

        internal static LeaderboardScore FromTree(IDictionary<string, object> row)
        {
            string alias;
            string state;
            row.TryGetTypedValue("alias", string.Empty, out alias);
            row.TryGetTypedValue("user_state", string.Empty, out state);
            return new LeaderboardScore { UserID = (long)row["user_id"], Rank = (long)row["rank"], Score = (long)row["score"], Alias = alias, PublicUserState = state };
        }
    }

    /// <summary>
    /// The answer to a leaderboard read: status and rows in rank order.
    /// </summary>
    public class LeaderboardReadResult
    {
        /// <summary>Builds the result from a request and its leaderboard tree ({scores: [...]}).</summary>
        public LeaderboardReadResult(Request request, IDictionary<string, object> leaderboardData)
        {
            Error = request.Status;
            List<object> rows;
            Scores = leaderboardData.TryGetTypedValue("scores", out rows)
                ? rows.Cast<IDictionary<string, object>>().Select(LeaderboardScore.FromTree).ToList()
                : new List<LeaderboardScore>();
        }

        /// <summary>The request's status.</summary>
        public RequestStatus Error { get; private set; }

        /// <summary>The rows.</summary>
        public List<LeaderboardScore> Scores { get; private set; }
    }

    /// <summary>Called with a leaderboard read's result.</summary>
    public delegate void LeaderboardReadCallback(LeaderboardReadResult result);

    /// <summary>
    /// Reads leaderboards.
    /// </summary>
    public class LeaderboardService : OnlineService
    {
        /// <summary>Which rows to read.</summary>
        public enum ScoreRequestType
        {
            All,
            TopScores
        }

        /// <summary>Reads count rows: the top ones, or (All) the ones around the signed-in user. The three flags (literals in the game) are not used.</summary>
        public void RequestLeaderboard(ScoreRequestType type, string leaderboardName, int count, bool flag1, bool flag2, bool flag3, LeaderboardReadCallback callback)
        {
            Dictionary<string, object> arguments = new Dictionary<string, object>
            {
                { "name", leaderboardName },
                { "type", type == ScoreRequestType.All ? "all" : "top" },
                { "count", count },
            };
            Send("/leaderboard/read", arguments, r =>
            {
                if (callback != null)
                {
                    callback(new LeaderboardReadResult(r, r.ResponseData));
                }
            });
        }
    }
}
