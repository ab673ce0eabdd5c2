namespace CALDAFEN.PRIVETIX.Engine.Messages.Enums
{
    /// <summary>
    /// States a competition can be in; Undefined is zero, and the rest count up from one.
    /// </summary>
    public enum CompetitionState
    {
        Undefined = 0,
        NotStarted,
        InProgress,
        Finished,
        Cancelled,
        Postponed,
        Interrupted,
        Abandoned,
        Suspended,
        Delayed,
    }
}
