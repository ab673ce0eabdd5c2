namespace CALDAFEN.PRIVETIX.Engine.Helpers;

/// <summary>
/// Feed ("Elririo") ids compared with <see cref="Messages.Components.FlattenedMarket"/> SportId and LeagueId.
/// Sport ids follow the period table in <see cref="Utils"/>: 4 has halves, quarters and regulation time,
/// 15 halves and quarters, 19 three periods and regulation time.
/// </summary>
public static class CommonHelpers
{
    public enum ELRIRIOSportId : ushort
    {
        Football = 4,
        Basketball = 15,
        Hockey = 19
    }

    public enum ElririoLeagueId : uint
    {
        // Not listed in the engine's league tables; the feed's UFC/MMA fights league.
        UfcAndMmaFights = 206
    }
}
