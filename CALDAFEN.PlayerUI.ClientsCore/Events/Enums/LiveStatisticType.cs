/*
 * Kinds of live statistic with explicit values 0 to 32; Scores is 0 and therefore the default.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Enums
{
    /// <summary>
    /// Explicit numbers keep each member's value fixed if members are reordered. A new kind should
    /// take an unused number, such as 33, so that existing values keep their meaning.
    /// </summary>
    public enum LiveStatisticType
    {
        Scores = 0,
        Corners = 1,
        Attacks = 2,
        YellowCard = 3,
        RedCard = 4,
        Penalties = 5,
        Substitutions = 6,
        Fouls = 7,
        Offsides = 8,
        TotalYards = 9,
        PassingYards = 10,
        RushingYards = 11,
        Turnovers = 12,
        Punts = 13,
        Touchdowns = 14,
        RushingTouchdowns = 15,
        PassingTouchdowns = 16,
        Aces = 17,
        DoubleFaults = 18,
        ServicePoints = 19,
        BreakPoints = 20,
        NumberOfPoints = 21,
        TwoPoints = 22,
        ThreePoints = 23,
        Timeouts = 24,
        FreeThrows = 25,
        Hits = 26,
        Runs = 27,
        PitcherStrikeouts = 28,
        Outs = 29,
        Errors = 30,
        StolenBases = 31,
        BlockedShots = 32
    }
}
