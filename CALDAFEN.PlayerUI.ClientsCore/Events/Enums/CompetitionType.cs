/*
 * Kinds of competition; Undefined is 0, so it is the default.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Enums;

public enum CompetitionType
{
    Undefined,
    MatchUp,
    Season,
    Tournament
}
