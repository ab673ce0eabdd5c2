/*
 * Offline is 0 and the default; Online is 1.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
public enum Status
{
    Offline,
    Online
}
