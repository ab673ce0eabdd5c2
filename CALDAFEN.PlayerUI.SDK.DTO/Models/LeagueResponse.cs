namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

/// <summary>
/// Represents the JSON response from the API containing
/// events that are arranged by league and/or futures.
/// </summary>
public class LeagueResponse
{
    /// <summary>
    /// Name of the league found in the title section of the page
    /// upon first load.
    /// </summary>
    public string? Title { get; set; }

    /// <summary>
    /// Records whether there are games within the
    /// <see cref="Games"/> property.
    /// </summary>
    public bool HasGames { get; set; }

    /// <summary>
    /// Records whether there are futures within the
    /// <see cref="Futures"/> property.
    /// </summary>
    public bool HasFutures { get; set; }

    /// <summary>
    /// List of game events into the parent league. If there are
    /// none found, this list will simply not contain any results.
    /// </summary>
    public List<Event> Games { get; set; } = [];

    /// <summary>
    /// List of futures events into the parent league. If there are
    /// none found, this list will simply not contain any results.
    /// </summary>
    public List<Event> Futures { get; set; } = [];

    /// <summary>
    /// Parameterless constructor leaves Games and Futures as empty lists and both flags false;
    /// HasGames and HasFutures are never derived from the lists, so they can disagree unless the
    /// source sets them together.
    /// </summary>
    public LeagueResponse()
    {
    }
}
