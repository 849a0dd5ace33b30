using System;

/// <summary>
/// One league of the remote config: the range of awesomeness it covers.
/// </summary>
[Serializable]
public class League
{
    /// <summary>Index of the league (1 is the lowest).</summary>
    public int LeagueIndex;

    /// <summary>String table key of the league's name.</summary>
    public string Name;

    /// <summary>Lowest awesomeness of the league.</summary>
    public int MinAwe;

    /// <summary>Highest awesomeness of the league.</summary>
    public int MaxAwe;

    /// <summary>Whether this is the top league.</summary>
    public bool IsTopTier;
}
