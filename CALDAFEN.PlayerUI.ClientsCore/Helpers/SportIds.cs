namespace CALDAFEN.PlayerUI.ClientsCore.Helpers;

/// <summary>
/// Numeric sport ids of the odds feed (as <c>Event.SportId</c>).
/// </summary>
public enum SportIds
{
    MLB = 3
}
