namespace MelriLor.Store
{
    /// <summary>
    /// The platform stores a product can be sold through.
    /// </summary>
    public enum StoreType
    {
        GooglePlay,
        iTunesConnect,
        Amazon
    }
}
