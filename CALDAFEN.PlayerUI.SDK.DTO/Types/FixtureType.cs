/*
 * Only Regular is set explicitly; the others follow as 1 to 3.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum FixtureType
{
    Regular = 0,
    Spread,
    OverUnder,
    MultiWayHeadToHead,
}
