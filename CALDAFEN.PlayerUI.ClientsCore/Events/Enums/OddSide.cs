/*
 * Sides an odd can take; None is 0 and the default.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
public enum OddSide
{
    None,
    Home,
    Away,
    Draw,
    Over,
    Under
}
