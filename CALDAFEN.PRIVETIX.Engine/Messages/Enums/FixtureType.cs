namespace CALDAFEN.PRIVETIX.Engine.Messages.Enums
{
    /// <summary>
    /// Fixture kinds numbered 0 to 3, with Regular as the default.
    /// </summary>
    public enum FixtureType
    {
        Regular = 0,
        Spread = 1,
        OverUnder = 2,
        MultiWayHeadToHead = 3
    }
}
