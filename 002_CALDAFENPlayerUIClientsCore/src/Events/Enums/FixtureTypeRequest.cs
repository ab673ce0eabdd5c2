namespace CALDAFEN.PlayerUI.ClientsCore.Events.Enums;

/// <summary>
/// Filters by fixture type; All is the default value.
/// </summary>
public enum FixtureTypeRequest
{
    All,
    PregameOnly,
    LiveOnly
}
