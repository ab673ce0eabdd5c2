/*
 * Market kinds numbered 0 to 6, where zero, the default, is Undefined.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum MarketType
{
    Undefined = 0,
    Moneyline = 1,
    Spread = 2,
    OverUnder = 3,
    HomeTeamTotal = 4,
    AwayTeamTotal = 5,
    MultiWayHeadToHead = 6,
}
