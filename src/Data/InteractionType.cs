namespace Data
{
    /// <summary>
    /// Kind of touch interaction. An attack card's InteractionID is cast to this type, and
    /// InteractionsManager lists its templates in this order.
    /// </summary>
    public enum InteractionType
    {
        OneTouch = 0,
        Tapping = 1,
        OneTouchBar = 2,
        MovingBars = 3,
        ColorWheel = 4
    }
}
