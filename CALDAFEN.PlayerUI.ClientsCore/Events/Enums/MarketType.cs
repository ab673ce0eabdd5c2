/*
 * Market kinds; Undefined is 0 and the default.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
public enum MarketType
{
    Undefined,
    Moneyline,
    Spread,
    OverUnder,
    HomeTeamTotal,
    AwayTeamTotal,
    MultiWayHeadToHead,
    PitcherMoneyLine,
    PitcherRunLine,
    PitcherOutsTotal,
    /// <summary>
    /// Handicap and Total are aliases equal to Spread and OverUnder.
    /// </summary>
    Handicap = Spread,
    Total = OverUnder
}
