/*
 * Implicit values 0 to 2, so an unset status reads On.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum FixtureStatus
{
    On,
    Off,
    Deleted
}
