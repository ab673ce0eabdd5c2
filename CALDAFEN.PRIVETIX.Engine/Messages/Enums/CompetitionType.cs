namespace CALDAFEN.PRIVETIX.Engine.Messages.Enums
{
    /// <summary>
    /// Kinds of competition, with zero as the default member.
    /// </summary>
    public enum CompetitionType
    {
        Undined = 0,
        MatchUp = 1,
        Season = 2,
        Tournament = 3
    }
}
