namespace CALDAFEN.PRIVETIX.Engine.Messages.Enums
{
    /// <summary>
    /// Filter choice: all entries, only Alt entries, or all except Alt entries.
    /// </summary>
    public enum IsAltFilterType
    {
        All = 0,
        OnlyAlt = 1,
        ExceptAlt = 2
    }
}
