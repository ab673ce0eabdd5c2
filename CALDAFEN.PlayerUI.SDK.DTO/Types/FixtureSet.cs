/*
 * Fixture sets, where zero, the default, is Auto, and All is 3.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum FixtureSet
{
    Auto = 0,
    Game = 1,
    Future = 2,
    All = 3
}
