namespace CALDAFEN.PRIVETIX.Engine.Messages.Enums
{
    /// <summary>
    /// Result codes where zero, OK, means success and every other value names one failure case.
    /// </summary>
    public enum StatusCode
    {
        OK = 0,
        EmptyorNullProfile = 1,
        EmptyorNullEvent = 2,
        ActionUndefined = 3,
        ActionArgsError = 4,
        PeriodNumberUndefined = 5,
        NullLeague = 6,
        NullSport = 7,
        ProfileUndefinedError = 8,
        UndefinedError = 9,
        EmptyorNullLiveProfile = 10
    }
}
