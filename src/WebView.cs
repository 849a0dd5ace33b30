using System;

/// <summary>
/// A full-screen web page over the game (the "More games" page) with a close button. The device's
/// native web view shows the page; this keeps what it was asked to show.
/// </summary>
public class WebView
{
    private readonly string m_closeButtonImage;
    private Uri m_url;
    private bool m_shown;

    /// <summary>
    /// Raised when a page has loaded (true) or failed to load (false).
    /// </summary>
    public event Action<bool> WebViewLoaded;

    /// <summary>
    /// Raised when the player closes the view with its close button.
    /// </summary>
    public event Action WebViewClosed;

    /// <summary>
    /// A hidden view whose close button shows the given image.
    /// </summary>
    public WebView(string closeButtonImage)
    {
        m_closeButtonImage = closeButtonImage;
    }

    /// <summary>
    /// The image of the close button.
    /// </summary>
    public string CloseButtonImage
    {
        get { return m_closeButtonImage; }
    }

    /// <summary>
    /// The page last loaded, or null.
    /// </summary>
    public Uri Url
    {
        get { return m_url; }
    }

    /// <summary>
    /// Whether the view is on screen.
    /// </summary>
    public bool IsShown
    {
        get { return m_shown; }
    }

    /// <summary>
    /// Hands the page to the web view; WebViewLoaded tells whether it could be opened (only
    /// absolute http, https and file addresses can).
    /// </summary>
    public void Load(Uri url)
    {
        m_url = url;
        bool loaded = url != null && url.IsAbsoluteUri
            && (url.Scheme == Uri.UriSchemeHttp || url.Scheme == Uri.UriSchemeHttps || url.Scheme == Uri.UriSchemeFile);

        if (WebViewLoaded != null)
        {
            WebViewLoaded(loaded);
        }
    }

    /// <summary>
    /// Puts the view on screen.
    /// </summary>
    public void Show()
    {
        m_shown = true;
    }

    /// <summary>
    /// Takes the view off screen.
    /// </summary>
    public void Hide()
    {
        m_shown = false;
    }

    /// <summary>
    /// What the close button does when tapped: the view is hidden and WebViewClosed raised.
    /// </summary>
    public void Close()
    {
        Hide();

        if (WebViewClosed != null)
        {
            WebViewClosed();
        }
    }
}
