/*
 * Live states with explicit values 0 to 9; Undefined at 0 is the default, so an unset state reads
 * as Undefined.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
public enum LiveCompetitionState
{
    Undefined = 0,
    NotStarted = 1,
    InProgress = 2,
    Finished = 3,
    Cancelled = 4,
    Postponed = 5,
    Interrupted = 6,
    Abandoned = 7,
    Suspended = 8,
    Delayed = 9
}
