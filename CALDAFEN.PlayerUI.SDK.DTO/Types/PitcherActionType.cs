/*
 * Action is zero and the default; Undefined comes last with value 4.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum PitcherActionType
{
    Action = 0,
    VisitorPitcher,
    HomePitcher,
    ListedPitcher,
    Undefined
}
