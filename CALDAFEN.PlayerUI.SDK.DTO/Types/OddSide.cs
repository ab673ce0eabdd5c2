/*
 * Odd sides numbered 0 to 5, with None as the default.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum OddSide
{
    None = 0,
    Home = 1,
    Away = 2,
    Draw = 3,
    Over = 4,
    Under = 5
}
