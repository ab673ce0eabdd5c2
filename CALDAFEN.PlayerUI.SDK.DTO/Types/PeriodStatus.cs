/*
 * Two implicit values, where On is zero and so the default.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum PeriodStatus
{
    On,
    Off,
}
