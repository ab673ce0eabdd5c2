/*
 * Bet type codes with fixed numbers that are not sequential.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Enums;

public enum IfBetType
{
    IfWin = 3,
    ReverseWin = 4,
    IfAction = 7,
    ReverseAction = 8,
    Undefined = 80,
    /// <summary>
    /// Shares value 4 with ReverseWin, so the two compare equal, and ToString may give either name.
    /// </summary>
    ReverseWinWithBothLoseAction = ReverseWin
}
