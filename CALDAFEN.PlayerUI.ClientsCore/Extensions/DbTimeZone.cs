namespace CALDAFEN.PlayerUI.ClientsCore.Extensions;

/// <summary>
/// Time zone definition supported by the web service.
/// </summary>
/// <param name="Id">The time zone identifier.</param>
/// <param name="Description">The display description.</param>
/// <param name="GmtOffset">The offset from GMT.</param>
/// <param name="TimeZoneIANA">The IANA time zone id.</param>
/// <param name="IANAAbbreviation">The IANA abbreviation.</param>
public record DbTimeZone(int Id, string Description, double GmtOffset, string TimeZoneIANA, string IANAAbbreviation)
{
    /// <summary>
    /// Gets the system time zone for <see cref="TimeZoneIANA"/>, or the local time zone when none is set.
    /// </summary>
    /// <returns>The resolved <see cref="TimeZoneInfo"/>.</returns>
    public TimeZoneInfo GetTimeZoneInfo()
    {
        // A null or empty id falls back to the machine's local zone rather than UTC, so results
        // depend on where the code runs.
        if (!string.IsNullOrEmpty(TimeZoneIANA))
        {
            // Throws TimeZoneNotFoundException when the id is unknown on the host; there is no
            // fallback on that path.
            return TimeZoneInfo.FindSystemTimeZoneById(TimeZoneIANA);
        }

        return TimeZoneInfo.Local;
    }
}
