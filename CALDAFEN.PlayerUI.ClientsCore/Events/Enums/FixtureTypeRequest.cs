namespace CALDAFEN.PlayerUI.ClientsCore.Events.Enums;

/// <summary>
/// Filters by fixture type; All is the default value.
/// </summary>
public enum FixtureTypeRequest
{
    All,
    PregameOnly,
    LiveOnly,
    // Names the web client uses; without live access it asks for pregame fixtures only.
    Both = All,
    Prematch = PregameOnly,
    MainMarket = PregameOnly,
    Today = PregameOnly
}
