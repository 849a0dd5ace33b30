// Stand-in for the Facebook Unity SDK's small types (FBResult, delegates, Facebook.HttpMethod, Facebook.OGActionType; SDK not present).

/// <summary>Called when FB.Init has finished.</summary>
public delegate void InitDelegate();

/// <summary>Called when the SDK hides or shows the game (true: the game is hidden).</summary>
public delegate void HideUnityDelegate(bool isGameHidden);

/// <summary>Called with the answer to an SDK call.</summary>
public delegate void FacebookDelegate(FBResult result);

/// <summary>
/// The answer to an SDK call: JSON text, or an error (empty or null when it succeeded).
/// </summary>
public class FBResult
{
    /// <summary>Creates a result.</summary>
    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    /// <summary>The JSON body.</summary>
    public string Text { get; private set; }

    /// <summary>The error, null or empty on success.</summary>
    public string Error { get; private set; }

    /// <summary>Text and error, for logs.</summary>
    public override string ToString()
    {
        return string.Format("[FBResult: Text={0}, Error={1}]", Text, Error);
    }
}

namespace Facebook
{
    /// <summary>HTTP method of a graph call.</summary>
    public enum HttpMethod
    {
        GET,
        POST
    }

    /// <summary>Action type of a typed app request.</summary>
    public enum OGActionType
    {
        Send,
        AskFor,
        Turn
    }
}
