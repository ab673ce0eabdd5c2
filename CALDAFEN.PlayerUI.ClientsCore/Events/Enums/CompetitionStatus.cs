/*
 * Three states, On, Off and Deleted, numbered 0 to 2.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
public enum CompetitionStatus
{
    On,
    Off,
    Deleted
}
