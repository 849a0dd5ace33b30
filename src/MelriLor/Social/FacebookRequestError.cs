namespace MelriLor.Social
{
    /// <summary>
    /// The kinds of failure a Facebook request reports (see FacebookRequest.RequestErrorTypes).
    /// </summary>
    public enum FacebookRequestError
    {
        Unknown,
        BadRequest,
        Forbidden,
        LoginInvalidated
    }
}
