/*
 * Risk (0) and Win (1), the same two values as BetErrorSide but in a separate type.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public enum BetCalculationErrorSide
{
    Risk,
    Win
}
