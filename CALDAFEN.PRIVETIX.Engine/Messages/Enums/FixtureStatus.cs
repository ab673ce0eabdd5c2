namespace CALDAFEN.PRIVETIX.Engine.Messages.Enums
{
    /// <summary>
    /// On, off or deleted flag for a fixture, stored as 0 to 2.
    /// </summary>
    public enum FixtureStatus
    {
        On = 0,
        Off = 1,
        Deleted = 2
    }
}
