/*
 * Declares the odds-reading contract. It is generic over a reference type T, which the id and slug
 * lookups return, while the league, navigation and transformation calls use fixed model types.
 * Most methods end with the same optional parameters: player and agent ids that default to zero, a
 * FixtureRequestType that defaults to the enum's zero value, and a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CALDAFEN.PRIVETIX.Engine.Messages.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.SDK.Core.Contracts
{
    public interface IOddsService<T>
        where T : class
    {
        /// <summary>
        /// This transformation is related to market cleare options, this lets you define witch market options can be shown deopending of who's the viewer can see the price.
        /// </summary>
        Task<Event> ApplyTransformationAsync(Event rawEvent, UserProfile profile);

        /// <summary>
        /// The five GetAsync overloads that take a uint id each return one T. They narrow the
        /// request by adding a fixture id, a period number, or a market type combined with a
        /// fixture id and optionally a period number.
        /// </summary>
        Task<T> GetAsync(uint id, int playerId = default, int agentId = default, FixtureRequestType requestType = default, CancellationToken cancellationToken = default);
        Task<T> GetAsync(uint id, ulong fixtureId, int playerId = default, int agentId = default, FixtureRequestType requestType = default, CancellationToken cancellationToken = default);
        Task<T> GetAsync(uint id, ushort periodNumber, int playerId = default, int agentId = default, FixtureRequestType requestType = default, CancellationToken cancellationToken = default);
        Task<T> GetAsync(uint id, ulong fixtureId, MarketType marketType, int playerId = default, int agentId = default, FixtureRequestType requestType = default, CancellationToken cancellationToken = default);
        Task<T> GetAsync(uint id, ulong fixtureId, MarketType marketType, ushort periodNumber, int playerId = default, int agentId = default, FixtureRequestType requestType = default, CancellationToken cancellationToken = default);
        Task<List<Event>> GetLeagueEventsAsync(uint leagueId, int playerId = default, int agentId = default, FixtureRequestType requestType = default, CancellationToken cancellationToken = default);

        /// <summary>
        /// Obsolete without the error flag, so calls still compile but raise a warning. The
        /// LeagueResponse overload with the same name takes the same parameters plus a FixtureSet.
        /// </summary>
        [System.Obsolete("The endpoint used for this call now have other response structure")]
        Task<List<Event>> GetLeagueEventsAsync(int[] leagueId, int playerId = default, int agentId = default, FixtureRequestType requestType = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// The home list defaults gmtOffset to -8, but the slug lookup below defaults it to 0, so
        /// callers who omit it get different offsets from the two methods.
        /// </summary>
        Task<List<T>> GetHomeEventsAsync(int playerId = 0, int agentId = 0, double gmtOffset = -8, FixtureRequestType requestType = default, CancellationToken cancellationToken = default);
        Task<List<T>> GetAsync(string slug, double gmtOffset = 0, int playerId = 0, int agentId = 0, FixtureRequestType requestType = default, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes an agent id but no player id or request type, unlike the neighbouring slug calls.
        /// </summary>
        Task<List<League>> GetActiveLeaguesAsync(string slug, int agentId = 0, CancellationToken cancellationToken = default);

        /// <summary>
        /// Also obsolete and compiles with a warning; the LeagueResponse overload below offers the
        /// same call with an added FixtureSet.
        /// </summary>
        [System.Obsolete("The endpoint used for this call now have other response structure")]
        Task<List<T>> GetPopularSlugAsync(string slug, int playerId = 0, int agentId = 0, FixtureRequestType requestType = default, CancellationToken cancellationToken = default);
        Task<NavigationResponse> GetNavigationAsync(FixtureRequestType requestType = default, bool onlyLive = false, CancellationToken cancellationToken = default);
        Task<LeagueResponse> GetLeagueEventsAsync(int[] leaguesId, int playerId = 0, int agentId = 0, FixtureRequestType requestType = default, FixtureSet fixtureSet = default, CancellationToken cancellationToken = default);
        Task<LeagueResponse> GetPopularSlugAsync(string slug, int playerId = 0, int agentId = 0, FixtureRequestType requestType = default, FixtureSet fixtureSet = default, CancellationToken cancellationToken = default);
    }
}
