namespace CALDAFEN.PRIVETIX.Engine.Messages.Enums
{
    /// <summary>
    /// Odd outcome side, covering head-to-head sides, draw and over/under.
    /// </summary>
    public enum OddSide
    {
        None = 0,
        Home = 1,
        Away = 2,
        Draw = 3,
        Over = 4,
        Under = 5
    }
}
