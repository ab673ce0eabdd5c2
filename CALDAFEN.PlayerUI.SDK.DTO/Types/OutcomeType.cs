/*
 * Undefined is zero, and Lose, Win, Draw and Push follow as 1 to 4.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum OutcomeType
{
    Undefined = 0,
    Lose,
    Win,
    Draw,
    Push
}
