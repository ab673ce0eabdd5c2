/*
 * Competition kinds, where zero, the default value, is Undefined.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum CompetitionType
{
    Undefined = 0,
    MatchUp = 1,
    Season = 2,
    Tournament = 3
}
