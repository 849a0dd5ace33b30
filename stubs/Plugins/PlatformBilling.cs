// Stand-in for the platform's billing service (Google Play billing on Android; not present): purchases are answered unpaid unless a test marks one paid; paid orders stay unfinished until finished, and restore hands them out again.
using System;
using System.Collections.Generic;

/// <summary>
/// The device's in-app billing: buys a store product id and answers paid or not.
/// </summary>
public static class PlatformBilling
{
    private sealed class Order
    {
        public string ProductId;
        public string OrderId;
        public string Receipt;
    }

    private static readonly List<string> s_paidMarks = new List<string>();
    private static readonly List<Order> s_unfinished = new List<Order>();
    private static int s_orderCount;

    /// <summary>
    /// Whether the billing service is reachable (stand-in setter: a test may take it away).
    /// </summary>
    public static bool IsAvailable { get; set; } = true;

    /// <summary>
    /// Stand-in only: the player will pay for the next purchase of this product id.
    /// </summary>
    public static void MarkNextPurchasePaid(string productId)
    {
        s_paidMarks.Add(productId);
    }

    /// <summary>
    /// Asks the player to pay for the product: onPaid(productId, orderId, receipt) when paid,
    /// otherwise onFailed(message). A paid order stays unfinished until Finish.
    /// </summary>
    public static void Purchase(string productId, Action<string, string, string> onPaid, Action<string> onFailed)
    {
        if (!IsAvailable || !s_paidMarks.Remove(productId))
        {
            onFailed("Purchase not paid: " + productId);
            return;
        }

        s_orderCount++;
        Order order = new Order();
        order.ProductId = productId;
        order.OrderId = "order." + s_orderCount;
        order.Receipt = "{\"orderId\":\"" + order.OrderId + "\",\"productId\":\"" + productId + "\"}";
        s_unfinished.Add(order);

        onPaid(order.ProductId, order.OrderId, order.Receipt);
    }

    /// <summary>
    /// Marks the paid order delivered, so restore no longer hands it out.
    /// </summary>
    public static void Finish(string orderId)
    {
        s_unfinished.RemoveAll(order => order.OrderId == orderId);
    }

    /// <summary>
    /// Hands every paid but unfinished order to onPaid(productId, orderId, receipt) again.
    /// </summary>
    public static void Restore(Action<string, string, string> onPaid)
    {
        foreach (Order order in s_unfinished.ToArray())
        {
            onPaid(order.ProductId, order.OrderId, order.Receipt);
        }
    }

    /// <summary>
    /// Stand-in only: forgets every mark and order and makes the service reachable.
    /// </summary>
    public static void Reset()
    {
        s_paidMarks.Clear();
        s_unfinished.Clear();
        s_orderCount = 0;
        IsAvailable = true;
    }
}
