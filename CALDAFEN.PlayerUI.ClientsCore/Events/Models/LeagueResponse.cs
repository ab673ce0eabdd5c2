/*
 * Holds one league's games and futures as Event lists, derives a display title, and wraps either
 * list into an event manager set with one EventManager per event.
 */
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Services;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Models;

public class LeagueResponse
{
    public String? Title { get; set; }

    public List<Event> Games { get; set; } = new();

    public List<Event> Futures { get; set; } = new();

    public Boolean HasGames { get; set; }

    public Boolean HasFutures { get; set; }

    /// <summary>
    /// Counts both lists together, so three games and two futures give 5.
    /// </summary>
    public Int32 PayloadSize => Games.Count + Futures.Count;

    /// <summary>
    /// Falls back from Title to the first game's league name, then the first future's, then
    /// "League"; with an empty Title, no games and one future in league "X", the result is "X".
    /// </summary>
    public String GetTitle()
    {
        if (!String.IsNullOrEmpty(Title))
        {
            return Title;
        }
        if (Games.Count > 0) { return Games.FirstOrDefault()?.League?.Name ?? "League"; }
        if (Futures.Count > 0) { return Futures.FirstOrDefault()?.League?.Name ?? "League"; }
        return "League";
    }

    /// <summary>
    /// Builds a new list on each call, so events added to Games later do not appear in a set
    /// already returned.
    /// </summary>
    public IEventManagerSet GetGamesSet() => new EventManagerSet
    {
        Events = Games.Select<Event, IEventManager>(game => new EventManager { Event = game }).ToList()
    };

    public IEventManagerSet GetFuturesSet() => new EventManagerSet
    {
        Events = Futures.Select<Event, IEventManager>(game => new EventManager { Event = game }).ToList()
    };
}
