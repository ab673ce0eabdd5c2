/*
 * Competition lifecycle states 0 to 9, with zero, the default, as Undefined.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum CompetitionState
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
