// Stand-in for the Upsight Unity plugin (UpsightManager, UpsightPurchase, not present): the plugin's static events, raised by the stand-in-only Raise* calls in place of the Java SDK's messages.
using System;
using System.Collections.Generic;

/// <summary>
/// A virtual-goods purchase that Upsight content asks the game to make.
/// </summary>
public class UpsightPurchase
{
    /// <summary>Creates a purchase request for a store product identifier (stand-in only).</summary>
    public UpsightPurchase(string productIdentifier)
    {
        this.productIdentifier = productIdentifier;
    }

    /// <summary>The store product identifier to buy.</summary>
    public string productIdentifier { get; private set; }
}

/// <summary>
/// The Upsight plugin's event hub. The SDK behind it is not present, so events come only from the Raise* calls.
/// </summary>
public static class UpsightManager
{
    /// <summary>The app-open request succeeded.</summary>
    public static event Action<Dictionary<string, object>> openRequestSucceededEvent;
    /// <summary>The app-open request failed.</summary>
    public static event Action<string> openRequestFailedEvent;
    /// <summary>Content for a placement is about to display.</summary>
    public static event Action<string> contentWillDisplayEvent;
    /// <summary>Content for a placement displayed.</summary>
    public static event Action<string> contentDidDisplayEvent;
    /// <summary>A content request loaded.</summary>
    public static event Action<string> contentRequestLoadedEvent;
    /// <summary>A content request failed.</summary>
    public static event Action<string, string> contentRequestFailedEvent;
    /// <summary>Content for a placement is preloaded.</summary>
    public static event Action<string> contentPreloadSucceededEvent;
    /// <summary>A preload failed.</summary>
    public static event Action<string, string> contentPreloadFailedEvent;
    /// <summary>Content was dismissed.</summary>
    public static event Action<string, string> contentDismissedEvent;
    /// <summary>Content asks the game to make a purchase.</summary>
    public static event Action<UpsightPurchase> makePurchaseEvent;

    /// <summary>Does nothing; calling it makes sure the manager exists.</summary>
    public static void noop()
    {
    }

    /// <summary>The SDK reports content preloaded (stand-in only).</summary>
    public static void RaiseContentPreloadSucceeded(string placement)
    {
        if (contentPreloadSucceededEvent != null)
        {
            contentPreloadSucceededEvent(placement);
        }
    }

    /// <summary>The SDK reports content dismissed (stand-in only).</summary>
    public static void RaiseContentDismissed(string placement, string dismissType)
    {
        if (contentDismissedEvent != null)
        {
            contentDismissedEvent(placement, dismissType);
        }
    }
}
