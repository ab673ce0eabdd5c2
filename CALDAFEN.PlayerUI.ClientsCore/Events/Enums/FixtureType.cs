/*
 * Fixture kinds; Game is an alias of Regular at 0.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
public enum FixtureType
{
    Regular,
    Spread,
    OverUnder,
    MultiWayHeadToHead,
    Game = Regular,
    /// <summary>
    /// Takes the value after Game, which is 1, so it equals Spread and the two compare as the same
    /// value.
    /// </summary>
    BettingSummary
}
