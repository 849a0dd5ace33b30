using System;

/// <summary>
/// A full-screen web page over the game (the "More games" page) with a close button. The device's
/// native web view draws the page; this checks the address and raises the view's events.
/// </summary>
public class WebView
{
    /// <summary>
    /// Raised when a page has loaded (true) or failed to load (false).
    /// </summary>
    public event Action<bool> WebViewLoaded;

    /// <summary>
    /// Raised when the player closes the view with its close button.
    /// </summary>
    public event Action WebViewClosed;

    /// <summary>
    /// A hidden view; the device's view draws its close button with the given image.
    /// </summary>
    public WebView(string closeButtonImage)
    {
    }

    /// <summary>
    /// Hands the page to the web view; WebViewLoaded tells whether it could be opened (only
    /// absolute http, https and file addresses can).
    /// </summary>
    public void Load(Uri url)
    {
        bool loaded = url != null && url.IsAbsoluteUri
            && (url.Scheme == Uri.UriSchemeHttp || url.Scheme == Uri.UriSchemeHttps || url.Scheme == Uri.UriSchemeFile);

        if (WebViewLoaded != null)
        {
            WebViewLoaded(loaded);
        }
    }

    /// <summary>
    /// Puts the view on screen (the device's view draws it).
    /// </summary>
    public void Show()
    {
    }

    /// <summary>
    /// Takes the view off screen.
    /// </summary>
    public void Hide()
    {
    }

    /// <summary>
    /// What the close button does when tapped (the device's view calls it): the view is hidden
    /// and WebViewClosed raised.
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
