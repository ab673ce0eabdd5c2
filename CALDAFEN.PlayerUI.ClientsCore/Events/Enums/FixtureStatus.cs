/*
 * On, Off and Deleted, numbered 0 to 2; On is the default.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
public enum FixtureStatus
{
    On,
    Off,
    Deleted
}
