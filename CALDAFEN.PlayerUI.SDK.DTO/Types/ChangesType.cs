/*
 * Three levels for changes: none, only if better, or all.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum ChangesType
{
    NoChanges = 0,
    OnlyIfBetter = 1,
    AllChanges = 2
}
