namespace CALDAFEN.PRIVETIX.Engine.Messages.Enums
{
    /// <summary>
    /// Which side a contestant is on; zero means no side.
    /// </summary>
    public enum ContestantSide
    {
        None = 0,
        Home = 1,
        Away = 2
    }
}
