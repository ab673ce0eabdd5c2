/*
 * Offline is zero, so an unset market status reads Offline.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum MarketStatus
{
    Offline = 0,
    Online
}
