/*
 * Home or Away side, with None as the zero default.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum ContestantSide
{
    None = 0,
    Home = 1,
    Away = 2,
}
