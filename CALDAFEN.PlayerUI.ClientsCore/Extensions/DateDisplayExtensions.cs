/*
 * Shifts timestamps by a fixed hour offset picked through a numeric zone id, then formats them for
 * display with a zone abbreviation. A static zone table is shared by every method, and each entry
 * holds an id, name, hour offset, IANA zone name and abbreviation. Each method looks entries up by
 * id and falls back to offset 0 when no entry matches. Display formatting first converts, then
 * picks a pattern by year, then appends an abbreviation.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Extensions;

public static class DateDisplayExtensions
{
    private const string _dateFormat = "MMM dd, h:mmtt";
    private const string _nextYearDateFormat = "MMM dd, yyyy h:mmtt";

    /// <summary>
    /// Id 0 is the default entry, used when callers pass no id. Offsets are fixed hours, with
    /// fractions such as -3.5 for half-hour zones, and lookups take the first match by id.
    /// </summary>
    public static readonly List<DbTimeZone> TimeZones =
    [
        new DbTimeZone(0, "default", -8, "America/Los_Angeles", "PST"),
        new DbTimeZone(16, "USA Hawaii", -10, "Pacific/Honolulu", "HST"),
        new DbTimeZone(22, "USA Pacific", -8, "America/Los_Angeles", "PST"),
        new DbTimeZone(28, "USA Mountain", -7, "America/Denver", "MST"),
        new DbTimeZone(38, "USA Central", -6, "America/Chicago", "CST"),
        new DbTimeZone(51, "USA Eastern", -5, "America/New_York", "EST"),
        new DbTimeZone(315, "GMT", 0, "Etc/UTC", "GMT"),
        new DbTimeZone(318, "Atlantic Time", -4, "America/New_York", "AST"),
        new DbTimeZone(321, "Atlantico", -4, "America/New_York", "CVT"),
        new DbTimeZone(329, "Pacific Wake", -12, "Etc/GMT+12", "M"),
        new DbTimeZone(334, "Pacific Midway", -11, "Pacific/Pago_Pago", "N"),
        new DbTimeZone(336, "America Anchorage", -9, "America/Anchorage", "AKST"),
        new DbTimeZone(353, "America Asuncion", -4, "America/New_York", "PYT"),
        new DbTimeZone(359, "America Sao_Paulo", -3, "America/Sao_Paulo", "BRT"),
        new DbTimeZone(361, "America Cayenne", -3, "America/Sao_Paulo", "GFT"),
        new DbTimeZone(365, "America Noronha", -2, "America/Noronha", "O"),
        new DbTimeZone(366, "Atlantic Azores", -1, "Atlantic/Azores", "AZOT"),
        new DbTimeZone(369, "Etc GMT", 0, "Etc/UTC", "Z"),
        new DbTimeZone(370, "Europe Dublin", 0, "Etc/UTC", "GMT"),
        new DbTimeZone(372, "Europe Amsterdam", 1, "Europe/London", "CET"),
        new DbTimeZone(374, "Europe Brussels", 1, "Europe/London", "CET"),
        new DbTimeZone(375, "Africa Algiers", 1, "Europe/London", "WAT"),
        new DbTimeZone(377, "Asia Beirut", 2, "Europe/Paris", "EET"),
        new DbTimeZone(379, "Asia Gaza", 2, "Europe/Paris", "EET"),
        new DbTimeZone(380, "Africa Blantyre", 2, "Europe/Paris", "SAST"),
        new DbTimeZone(381, "Asia Jerusalem", 2, "Europe/Paris", "IST"),
        new DbTimeZone(382, "Europe Minsk", 2, "Europe/Paris", "FET"),
        new DbTimeZone(383, "Asia Damascus", 2, "Europe/Paris", "EET"),
        new DbTimeZone(385, "Europe Moscow", 3, "Europe/Moscow", "MSK"),
        new DbTimeZone(388, "Asia Dubai", 4, "Asia/Dubai", "AST"),
        new DbTimeZone(391, "Asia Tashkent", 5, "Asia/Karachi", "UZT"),
        new DbTimeZone(392, "Asia Dhaka", 6, "Asia/Dhaka", "BST"),
        new DbTimeZone(395, "Asia Bangkok", 7, "Asia/Bangkok", "ICT"),
        new DbTimeZone(397, "Asia Hong_Kong", 8, "Asia/Hong_Kong", "CST"),
        new DbTimeZone(400, "Asia Tokyo", 9, "Asia/Tokyo", "JST"),
        new DbTimeZone(404, "Australia Hobart", 10, "Australia/Sydney", "AEDT"),
        new DbTimeZone(407, "Asia Magadan", 11, "Pacific/Guadalcanal", "MAGT"),
        new DbTimeZone(409, "Pacific Auckland", 12, "Pacific/Fiji", "NZST"),
        new DbTimeZone(411, "Pacific Tongatapu", 13, "Pacific/Auckland", "TOT"),
        new DbTimeZone(413, "Australia", 9.5, "Australia/Adelaide", "AEDT"),
        new DbTimeZone(414, "Australia Darwin", 9.5, "Australia/Adelaide", "ACST"),
        new DbTimeZone(417, "America Caracas", -4, "America/New_York", "VET"),
        new DbTimeZone(418, "America St_Johns", -3.5, "America/St_Johns", "NST"),
        new DbTimeZone(419, "Asia Tehran", 3.5, "Asia/Tehran", "IRST"),
        new DbTimeZone(420, "Asia Kabul", 4.5, "Asia/Kabul", "AFT"),
        new DbTimeZone(421, "Asia Kolkata", 5.5, "Asia/Colombo", "IST"),
        new DbTimeZone(422, "Asia Rangoon", 6.5, "Asia/Yangon", "MMT"),
        new DbTimeZone(423, "Australia Lord_Howe", 10.5, "Australia/Lord_Howe", "LHST"),
        new DbTimeZone(424, "Pacific Norfolk", 11.5, "Pacific/Norfolk", "NFT"),
        new DbTimeZone(425, "America Santo_Domingo", -4, "America/New_York", "BOT"),
        new DbTimeZone(426, "USA North", -15, "Etc/GMT+15", "CST"),
        new DbTimeZone(427, "America Lima", -5, "America/Chicago", "EST")
    ];

    public static DateTime ConvertToTimeZone(this DateTime dateTime, int dbTimeZoneId = 0,
        bool applyTimeZone = true)
    {
        var dbTimezone = TimeZones.FirstOrDefault(tz => tz.Id == dbTimeZoneId);
        // With applyTimeZone false the time is returned unchanged.
        if (!applyTimeZone)
            return dateTime;
        // The input is treated as GMT and shifted by the entry's fixed offset, so daylight saving
        // time is not applied. For example, 18:00 with id 51 (-5) becomes 13:00, and an unknown id
        // leaves the time as it is.
        return dateTime.AddHours(dbTimezone?.GmtOffset ?? 0);
    }

    public static string GetDisplayValue(this DateTime dateTime, int dbTimeZoneId = 0,
        bool applyTimeZone = true, bool useTimeZoneAbbreviation = true, string customTimeZoneAbbreviation = null)
    {
        var converted = ConvertToTimeZone(dateTime, dbTimeZoneId, applyTimeZone);
        // The pattern is chosen from the converted date's year. A current-year Mar 5 at 14:30
        // shows "Mar 05, 2:30PM", with the AM/PM designator taken from the current culture.
        var stringBuilder = new System.Text.StringBuilder(converted.ToString(converted.GetDateFormat()));
        if (!useTimeZoneAbbreviation) return stringBuilder.ToString();

        // A caller-supplied abbreviation takes precedence over the table, even when the id is
        // unknown.
        if (customTimeZoneAbbreviation is not null)
        {
            stringBuilder.Append($" {customTimeZoneAbbreviation}");
            return stringBuilder.ToString();
        }
        
        var item = TimeZones.FirstOrDefault(tz => tz.Id == dbTimeZoneId);
        // Id 22 gives "Mar 05, 2:30PM PST". An unknown id still appends a space followed by an
        // empty abbreviation.
        stringBuilder.Append($" {item?.IANAAbbreviation ?? ""}");
        return stringBuilder.ToString();
    }

    private static string GetDateFormat(this DateTime dateTime)
    {
        // Dates in the current local year or earlier omit the year, and only later years show it.
        // The comparison uses DateTime.Now, not the display zone.
        return dateTime.Year <= DateTime.Now.Year ? _dateFormat : _nextYearDateFormat;
    }
    
    public static double GetGmtOffsetForTimeZoneId(int timeZoneId)
    {
        // Unknown ids give an offset of 0, the same fallback the conversion uses.
        var item = TimeZones.FirstOrDefault(tz => tz.Id == timeZoneId);
        return item?.GmtOffset ?? 0;
    }
}
