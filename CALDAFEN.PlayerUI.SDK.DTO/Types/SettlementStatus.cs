/*
 * Values start at 1, so a zero default matches no named member.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum SettlementStatus
{
    Settled = 1,
    Resettled = 2,
    Cancelled = 3,
    ResettledAsCancelled = 4,
    Deleted = 5
}
