/*
 * Lowercase string constants, with underscores between words, grouped into a home value, sport
 * names, short codes, and market or group names.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Helpers;

/// <summary>
/// The values are const, so the compiler copies them into each calling assembly; changing a value
/// means rebuilding those callers.
/// </summary>
public static class SlugConstants
{
    public const string Home = "home";

    public const string Football = "football";
    public const string Basketball = "basketball";
    public const string Baseball = "baseball";
    public const string Tennis = "tennis";
    public const string Hockey = "hockey";
    public const string Soccer = "soccer";
    public const string Golf = "golf";
    public const string AussieRules = "aussie_rules";
    public const string Boxing = "boxing";
    public const string Cricket = "cricket";
    public const string Cycling = "cycling";
    public const string Darts = "darts";
    public const string MMA = "mma";
    public const string RugbyLeague = "rugby_league";
    public const string RugbyUnion = "rugby_union";
    public const string Snooker = "snooker";
    public const string TableTennis = "table_tennis";
    public const string MotoSport = "moto_sport";

    public const string NBA = "nba";
    public const string MLB = "mlb";
    public const string CBB = "cbb";
    public const string CFB = "cfb";
    public const string NHL = "nhl";
    public const string NFL = "nfl";
    public const string WNBA = "wnba";

    public const string American = "american";
    public const string TeamTotal = "team_total";
    /// <summary>
    /// The name OtherBets maps to the string "others", so searching by value will not find the
    /// name.
    /// </summary>
    public const string OtherBets = "others";
    public const string GameProps = "game_props";
}
