/*
 * Explicit values set None to 0, Home to 1 and Away to 2, so an unset field reads as None.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
public enum ContestantSide
{
    None = 0,
    Home = 1,
    Away = 2
}
