/*
 * Two values, Risk (0) and Win (1), naming a side.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Enums;

public enum BetErrorSide
{
    Risk,
    Win
}
