namespace CALDAFEN.PRIVETIX.Engine.Messages.Enums
{
    /// <summary>
    /// Two-state online flag for a market, defaulting to Offline at zero.
    /// </summary>
    public enum MarketStatus
    {
        Offline = 0,
        Online = 1
    }
}
