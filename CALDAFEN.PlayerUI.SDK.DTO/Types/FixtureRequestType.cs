/*
 * Fixture request filters, where zero, the default, is All.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Types;

public enum FixtureRequestType
{
    All = 0,
    PregameOnly = 1,
    LiveOnly = 2,
    NonParlayFixture = 3
}
