/*
 * Offline is 0 and Online is 1, so the default is Offline.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Enums;

public enum MarketStatus
{
    Offline,
    Online
}
