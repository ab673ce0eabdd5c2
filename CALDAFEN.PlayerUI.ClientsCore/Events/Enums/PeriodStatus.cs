/*
 * On is 0 and the default; Off is 1.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
public enum PeriodStatus
{
    On,
    Off
}
