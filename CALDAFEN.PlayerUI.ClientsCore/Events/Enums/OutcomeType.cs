/*
 * Outcome kinds; Undefined is 0 and the default.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Enums;

public enum OutcomeType
{
    Undefined,
    Lose,
    Win,
    Draw,
    Push
}
