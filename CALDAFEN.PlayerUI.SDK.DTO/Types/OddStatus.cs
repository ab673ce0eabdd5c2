/*
 * On is zero, so an unset odd status reads On.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum OddStatus
{
    On = 0,
    Off = 1
}
