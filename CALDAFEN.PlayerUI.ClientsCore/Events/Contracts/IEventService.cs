/*
 * Loads event data asynchronously as a single event manager, a set of managers, league lists,
 * navigation data or league responses. Requests filter by id, slug, league, fixture, market,
 * period or fixture type. Most calls take a CancellationToken, and disposal is asynchronous.
 */
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Contracts
{
    public interface IEventService : IAsyncDisposable
    {
        Task<IEventManager?> GetEventAsync(uint id, CancellationToken cancellationToken = default);
        Task<IEventManagerSet?> GetEventsAsync(string slug, FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All, CancellationToken cancellationToken = default);
        /// <summary>
        /// These overloads are told apart by the type of the second argument: ulong for a fixture
        /// id, ushort for a period number. An integer constant that fits in ushort, such as 2,
        /// binds to the period overload, and an int variable matches neither without a cast.
        /// </summary>
        Task<IEventManager?> GetEventAsync(uint id, ulong fixtureId, FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All, CancellationToken cancellationToken = default);
        Task<IEventManager?> GetEventAsync(uint id, ushort periodNumber, FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All, CancellationToken cancellationToken = default);
        Task<IEventManager?> GetEventAsync(uint id, ulong fixtureId, MarketType marketType, FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All, CancellationToken cancellationToken = default);
        Task<IEventManager?> GetEventAsync(uint id, ulong fixtureId, MarketType marketType, ushort periodNumber, FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All, CancellationToken cancellationToken = default);
        /// <summary>
        /// Both the argument and the result are nullable, so callers can pass null and must handle
        /// a null result.
        /// </summary>
        Task<Event?> ApplyTransformationAsync(Event? @event);
        Task<IEventManagerSet?> GetLeagueEventsAsync(uint leagueId, FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All, CancellationToken cancellationToken = default);
        Task<IEventManagerSet?> GetLeaguesEventsAsync(int[] leaguesIds, FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All, CancellationToken cancellationToken = default);
        Task<IEventManagerSet?> GetPopularSlugAsync(string slug, FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All, CancellationToken cancellationToken = default);
        Task<IEventManagerSet?> GetHomeEventsAsync(FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All, CancellationToken cancellationToken = default);
        Task<List<League>?> GetActiveLeaguesAsync(string slug, CancellationToken cancellationToken = default);
        Task<NavigationDefinitions?> GetNavigationAsync(FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All, bool onlyLive = false, CancellationToken cancellationToken = default);
        /// <summary>
        /// Shares its name and its first two parameters with the set-returning overload above.
        /// Passing a FixtureSet selects this overload, while a CancellationToken in third place
        /// selects the other.
        /// </summary>
        Task<LeagueResponse?> GetLeaguesEventsAsync(int[] leaguesIds, FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All, FixtureSet fixtureSet = FixtureSet.Auto, CancellationToken cancellationToken = default);
        /// <summary>
        /// The same rule separates the two GetPopularSlugAsync overloads.
        /// </summary>
        Task<LeagueResponse?> GetPopularSlugAsync(string slug, FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All, FixtureSet fixtureSet = FixtureSet.Auto, CancellationToken cancellationToken = default);
    }
}
