/*
 * Numbers statistic kinds for several sports in one unbroken run from 0 to 32, grouped into
 * regions by sport. Every value is unique across sports.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum StatisticType
{
    #region Soccer

    Scores = 0,
    Corners = 1,
    Attacks = 2,
    YellowCard = 3,
    RedCard = 4,
    Penalties = 5,
    Substitutions = 6,
    Fouls = 7,
    Offsides = 8,

    #endregion Soccer

    #region NFL

    TotalYards = 9,
    PassingYards = 10,
    RushingYards = 11,
    Turnovers = 12,
    Punts = 13,
    Touchdowns = 14,
    RushingTouchdowns = 15,
    PassingTouchdowns = 16,

    #endregion NFL

    #region Tennis

    Aces = 17,
    DoubleFaults = 18,
    ServicePoints = 19,
    BreakPoints = 20,

    #endregion Tennis

    #region Basketball

    NumberOfPoints = 21,
    TwoPoints = 22,
    ThreePoints = 23,
    Timeouts = 24,
    FreeThrows = 25,

    #endregion Basketball
    #region Baseball
    Hits = 26,
    Runs = 27,
    PitcherStrikeouts = 28,
    Outs = 29,
    Errors = 30,
    StolenBases = 31,
    /// <summary>
    /// Numbering continues across regions, so a new entry needs a value above 32 to avoid a
    /// collision.
    /// </summary>
    BlockedShots = 32

    #endregion Baseball
}
