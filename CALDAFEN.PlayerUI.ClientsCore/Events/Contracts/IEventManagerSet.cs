/*
 * A collection of event managers with lookup by id, filters that return a narrower set for one
 * league or sport, and fixture and event lists.
 */
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;

public interface IEventManagerSet
{
    List<IEventManager> Events { get; }

    List<League> GetLeagues();
    List<Sport> GetSports();
    IEventManager? GetEvent(uint id);
    /// <summary>
    /// Returns whether an event with that id was found; item is declared nullable, so check the
    /// return value before using it.
    /// </summary>
    bool TryGetEvent(uint id, out IEventManager? item);
    IEventManagerSet? GetEventsForLeague(uint leagueId);
    IEventManagerSet? GetEventsForSport(uint sportId);
    List<Fixture> GetUpcomingFixtures(bool onlyMainFixtures = false);
    List<Fixture> GetMainFixtures();
    List<IEventManager> GetFutureEvents();
    IEventManagerSet? GetSecondHalfEvents();
    List<Fixture> GetSecondHalfFixtures();
    List<IEventManager> GetLiveEvents();
    List<Fixture> GetLiveFixtures();
}
