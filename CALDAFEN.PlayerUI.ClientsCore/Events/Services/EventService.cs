/*
 * Loads sports events, leagues and navigation data from the odds service and turns them into
 * client models. Most calls pass the current player id and agent id from the user service, map the
 * returned DTOs with AutoMapper, and wrap each event in an EventManager or an EventManagerSet. The
 * single-id, league-response and popular-slug lookups also upsert their events into the shared
 * cache, keyed by event id. The lookup by event id alone also folds in periods, fixtures and
 * markets from the event's related events. ApplyTransformationAsync maps an event back to its DTO
 * and waits for the line profile before asking the odds service to transform it.
 */
using AutoMapper;
using Microsoft.Extensions.Logging;
using CALDAFEN.PRIVETIX.Engine.Messages.Models;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Exceptions;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.DTO.Models;
using DTO = CALDAFEN.PlayerUI.SDK.DTO;
using League = CALDAFEN.PlayerUI.ClientsCore.Events.Models.League;
using LeagueResponse = CALDAFEN.PlayerUI.ClientsCore.Events.Models.LeagueResponse;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Services
{
    /// <inheritdoc />
    public class EventService : IEventService, IAsyncDisposable
    {
        /// <summary>
        /// Source of every event, league and navigation request; the odds service works in
        /// DTO.Models.Event, so every result goes through _mapper.
        /// </summary>
        private readonly IOddsService<DTO.Models.Event> _oddsService;
        private readonly IMapper _mapper;
        /// <summary>
        /// Shared event cache keyed by event id. UpdateCache writes to it after single-event
        /// lookups and after the LeagueResponse-returning lookups, while the list-returning lookups
        /// leave it untouched.
        /// </summary>
        private readonly ICache<uint, Models.Event> _cache;
        /// <summary>
        /// Holds the line profile, which can still be null when a transformation is requested;
        /// GetProfileAsync polls it until it is set.
        /// </summary>
        private readonly ILineProfileStore _profileStore;
        private readonly ILogger<EventService> _logger;
        /// <summary>
        /// Supplies the player id (used only while authenticated) and the agent id for nearly every
        /// odds request.
        /// </summary>
        private readonly IUserService _userService;

        public EventService(
            IOddsService<DTO.Models.Event> oddsService,
            IMapper mapper,
            ICache<uint, Models.Event> cache,
            ILineProfileStore profileStore,
            ILogger<EventService> logger,
            IUserService userService)
        {
            _oddsService = oddsService;
            _mapper = mapper;
            _cache = cache;
            _profileStore = profileStore;
            _logger = logger;
            _userService = userService;

            // Attaching a no-op handler means the HubConnectionClosed delegate is not null from
            // construction on, so invoking it needs no null check.
            HubConnectionClosed += (a, b) => { return; };
        }

        public event EventHandler HubConnectionClosed;
        /// <summary>
        /// Polls the profile store every 500 ms until a profile appears. Because the check is
        /// retries &lt;= maxRetries, it waits at most 21 times: retries goes 1 through 21 and the
        /// loop ends when 21 &lt;= 20 is false. That is about 10.5 seconds. It returns the mapped
        /// profile, or null if none appeared, and it cannot be cancelled.
        /// </summary>
        private async Task<UserProfile> GetProfileAsync()
        {
            var profile = _profileStore.LineProfile;

            var retries = 0;
            var maxRetries = 20;

            while (profile is null && retries <= maxRetries)
            {
                retries++;

                _logger.LogInformation("No profile loaded. Waiting for it for load. Retry: {retry}", retries);

                await Task.Delay(500);
                
                profile = _profileStore.LineProfile;
            }
            
            // Only a loaded profile is mapped. A timeout gives null, which
            // ApplyTransformationAsync passes straight to the odds service.
            if(profile is not null)
                return _mapper.Map<UserProfile>(profile);

            return null;
        }

        /// <inheritdoc />
        public async Task<IEventManager> GetEventAsync(uint id, CancellationToken cancellationToken = default)
        {
            // The player id is 0 unless the user is authenticated and User is set. The agent id is
            // read even for an unauthenticated user and is 0 only when User is null.
            var data = await _oddsService.GetAsync(
                id,
                playerId: _userService.IsAuthenticated ? _userService.User?.Id ?? 0 : 0,
                agentId: _userService.User?.AgentId ?? 0,
                DTO.Types.FixtureRequestType.All,
                cancellationToken: cancellationToken);

            // A null response is reported as EventNotFoundException carrying the requested id, so
            // callers never get a manager wrapping a null event.
            if (data is null)
                throw new EventNotFoundException() { EventId = id };

            var mapped = _mapper.Map<Models.Event>(data);

            // Merging runs before caching, so the cache holds the event together with the fixtures
            // and markets taken from its related events.
            await MergeWithRelatedAsync(mapped);

            UpdateCache([mapped]);

            return new EventManager()
            {
                Event = mapped
            };
        }

        /// <summary>
        /// Mutates the given event in place. It fetches each related id one at a time without a
        /// cancellation token or request type, and skips related events that come back null or lack
        /// periods or markets.
        /// </summary>
        private async Task MergeWithRelatedAsync(Models.Event @event)
        {
            if (@event.RelatedIds is not { Length: > 0 })
                return;

            foreach (var relatedEventId in @event.RelatedIds)
            {
                var relatedEvent = await _oddsService.GetAsync(
                    relatedEventId,
                    playerId: _userService.IsAuthenticated ? _userService.User?.Id ?? 0 : 0,
                    agentId: _userService.User?.AgentId ?? 0);

                if (relatedEvent is not null)
                {
                    var mappedRelatedEvent = _mapper.Map<Models.Event>(relatedEvent);

                    if (mappedRelatedEvent.Periods is not null && mappedRelatedEvent.Markets is not null)
                    {
                        foreach (var period in mappedRelatedEvent.Periods)
                        {
                            IEnumerable<Models.Fixture>? fixtures;
                            
                            // The `is false` test takes this branch only when the main event has a
                            // Periods list without that period number. If Periods is null, the
                            // comparison yields null, not false, and the else branch runs. A new
                            // period brings in all of the related event's fixtures.
                            if (@event.Periods?.Any(p => p.Number == period.Number) is false)
                            {
                                @event.Periods?.Add(period);
                                fixtures = mappedRelatedEvent.Fixtures;
                            }
                            else
                            {
                                // When the main event already has this period, only the related
                                // event's non-main fixtures that are not BettingSummary are added,
                                // so its main line and summary are not duplicated.
                                fixtures = mappedRelatedEvent.Fixtures?.Where(fixture => !fixture.IsMain &&
                                                                                          fixture.Type !=
                                                                                          FixtureType
                                                                                              .BettingSummary).ToList();
                            }
                            
                            // Fixtures are not filtered by period themselves. The join below keeps
                            // only fixtures that have a market in this period.
                            var marketsForChildPeriod =
                                mappedRelatedEvent.Markets.Where(m => m.PeriodNumber == period.Number).ToList();

                            // Only fixtures with null or empty Groups take part. The join yields
                            // one pair per matching market, so a fixture with three markets in
                            // this period appears three times.
                            var fixtureMarkets = fixtures?
                                .Where(f => string.IsNullOrEmpty(f.Groups))
                                .Join(
                                    marketsForChildPeriod, 
                                    fixture => fixture.Id,
                                    market => market.FixtureId,
                                    (fixture, market) => (fixture, market)
                                ).ToList();

                            // Collapses those repeated pairs to one fixture per id. For example,
                            // pairs (F1,M1),(F1,M2),(F2,M3) give fixtures F1 and F2.
                            var uniqueFixtures = fixtureMarkets?.Select(fixtureMarket => fixtureMarket.fixture).DistinctBy(fixture => fixture.Id);
                            
                            var uniqueMarkets = fixtureMarkets?.Select(fixtureMarket =>
                            {
                                // The record `with` copies each market and rebuilds its odds list,
                                // stamping every odd with the related event id (cast from uint to
                                // int). A null Odds list stays null, and the related event's own
                                // market objects are left unchanged.
                                return fixtureMarket.market with
                                {
                                    Odds = fixtureMarket.market.Odds?.Select(odd => odd with
                                    {
                                        FromRelatedEventId = (int)mappedRelatedEvent.Id,
                                    }).ToList()
                                };
                            }).DistinctBy(market => market.Id);

                            // Appends to the main event's fixture and market lists. Deduplication
                            // only covers the items found for this one period, not what the event
                            // already holds.
                            @event.Fixtures = [..@event.Fixtures, ..uniqueFixtures];
                            @event.Markets = [..@event.Markets, ..uniqueMarkets];
                        }
                    }
                }
            }
        }

        /// <inheritdoc />
        public async Task<IEventManager> GetEventAsync(
            uint id,
            ulong fixtureId,
            FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All,
            CancellationToken cancellationToken = default)
        {
            // Filters by fixture id and has no related-event merge. The FixtureTypeRequest cast is
            // numeric, so the client and DTO enums must keep matching underlying values.
            var data = await _oddsService.GetAsync(
                id,
                fixtureId,
                playerId: _userService.IsAuthenticated ? _userService.User?.Id ?? 0 : 0,
                agentId: _userService.User?.AgentId ?? 0,
                (DTO.Types.FixtureRequestType)fixtureTypeRequest,
                cancellationToken: cancellationToken);

            if (data is null)
                throw new EventNotFoundException() { EventId = id };

            var mapped = _mapper.Map<Models.Event>(data);

            UpdateCache([mapped]);

            return new EventManager()
            {
                Event = mapped
            };
        }

        /// <inheritdoc />
        public async Task<IEventManager> GetEventAsync(
            uint id,
            ushort periodNumber,
            FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All,
            CancellationToken cancellationToken = default)
        {
            // Period-scoped fetch. It does the same null check, mapping and cache upsert as the
            // other single-event overloads.
            var data = await _oddsService.GetAsync(
                id,
                periodNumber,
                playerId: _userService.IsAuthenticated ? _userService.User?.Id ?? 0 : 0,
                agentId: _userService.User?.AgentId ?? 0,
                (DTO.Types.FixtureRequestType)fixtureTypeRequest,
                cancellationToken: cancellationToken);

            if (data is null)
                throw new EventNotFoundException() { EventId = id };

            var mapped = _mapper.Map<Models.Event>(data);

            UpdateCache([mapped]);

            return new EventManager()
            {
                Event = mapped
            };
        }

        /// <inheritdoc />
        public async Task<IEventManager> GetEventAsync(
            uint id,
            ulong fixtureId,
            MarketType marketType,
            FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All,
            CancellationToken cancellationToken = default)
        {
            // Adds a market-type filter. MarketType is also cast by numeric value to its DTO
            // counterpart.
            var data = await _oddsService.GetAsync(
                id,
                fixtureId,
                (DTO.Types.MarketType)marketType,
                playerId: _userService.IsAuthenticated ? _userService.User?.Id ?? 0 : 0,
                agentId: _userService.User?.AgentId ?? 0,
                (DTO.Types.FixtureRequestType)fixtureTypeRequest,
                cancellationToken: cancellationToken);

            if (data is null)
                throw new EventNotFoundException() { EventId = id };

            var mapped = _mapper.Map<Models.Event>(data);

            UpdateCache([mapped]);

            return new EventManager()
            {
                Event = mapped
            };
        }

        /// <inheritdoc />
        public async Task<IEventManager> GetEventAsync(
            uint id,
            ulong fixtureId,
            MarketType marketType,
            ushort periodNumber,
            FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All,
            CancellationToken cancellationToken = default)
        {
            // The narrowest lookup, filtering by fixture, market type and period at once.
            var data = await _oddsService.GetAsync(
                id,
                fixtureId,
                (DTO.Types.MarketType)marketType,
                periodNumber,
                playerId: _userService.IsAuthenticated ? _userService.User?.Id ?? 0 : 0,
                agentId: _userService.User?.AgentId ?? 0,
                (DTO.Types.FixtureRequestType)fixtureTypeRequest,
                cancellationToken: cancellationToken);

            if (data is null)
                throw new EventNotFoundException() { EventId = id };

            var mapped = _mapper.Map<Models.Event>(data);

            UpdateCache([mapped]);

            return new EventManager()
            {
                Event = mapped
            };
        }

        /// <summary>
        /// Slug lookup with no argument check and no cache update. The spread materialises the lazy
        /// Select, so each EventManager is created exactly once.
        /// </summary>
        public async Task<IEventManagerSet> GetEventsAsync(
            string slug,
            FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All,
            CancellationToken cancellationToken = default)
        {
            var data = await _oddsService.GetAsync(
                slug,
                playerId: _userService.IsAuthenticated ? _userService.User?.Id ?? 0 : 0,
                agentId: _userService.User?.AgentId ?? 0,
                requestType: (DTO.Types.FixtureRequestType)fixtureTypeRequest, cancellationToken: cancellationToken);

            var mapped = _mapper.Map<List<Models.Event>>(data).Select(evt => new EventManager()
            {
                Event = evt
            });

            return new EventManagerSet { Events = [.. mapped] };
        }

        /// <inheritdoc />
        public async Task<IEventManagerSet> GetHomeEventsAsync(
            FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All,
            CancellationToken cancellationToken = default)
        {
            // Home-page events go through the same map-and-wrap path without touching the cache.
            var data = await _oddsService.GetHomeEventsAsync(
                playerId: _userService.IsAuthenticated ? _userService.User?.Id ?? 0 : 0,
                agentId: _userService.User?.AgentId ?? 0,
                requestType: (DTO.Types.FixtureRequestType)fixtureTypeRequest,
                cancellationToken: cancellationToken);

            var mapped = _mapper.Map<List<Models.Event>>(data).Select(evt => new EventManager()
            {
                Event = evt
            });

            return new EventManagerSet { Events = [.. mapped] };
        }

        /// <inheritdoc />
        [Obsolete("Try not to use this, lots of data. Use GetLeagueAsync instead.")]
        public async Task<IEventManagerSet> GetLeagueEventsAsync(
            uint leagueId,
            FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All,
            CancellationToken cancellationToken = default)
        {
            // Fetches every event of a league in one response.
            var data = await _oddsService.GetLeagueEventsAsync(
                leagueId,
                playerId: _userService.IsAuthenticated ? _userService.User?.Id ?? 0 : 0,
                agentId: _userService.User?.AgentId ?? 0,
                (DTO.Types.FixtureRequestType)fixtureTypeRequest,
                cancellationToken: cancellationToken);

            var mapped = _mapper.Map<List<Models.Event>>(data).Select(evt => new EventManager()
            {
                Event = evt
            });

            return new EventManagerSet { Events = [.. mapped] };
        }

        /// <inheritdoc />
        [Obsolete("Try not to use this, lots of data. Use GetLeagueAsync instead.")]
        public async Task<IEventManagerSet> GetLeaguesEventsAsync(
            int[] leaguesIds,
            FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All,
            CancellationToken cancellationToken = default)
        {
            // Multi-league form of the league fetch above, returning a flat set of managers.
            var data = await _oddsService.GetLeagueEventsAsync(
                leaguesIds,
                playerId: _userService.IsAuthenticated ? _userService.User?.Id ?? 0 : 0,
                agentId: _userService.User?.AgentId ?? 0,
                (DTO.Types.FixtureRequestType)fixtureTypeRequest,
                cancellationToken: cancellationToken);

            var mapped = _mapper.Map<List<Models.Event>>(data).Select(evt => new EventManager()
            {
                Event = evt
            });

            return new EventManagerSet { Events = [.. mapped] };
        }

        /// <inheritdoc />
        public async Task<LeagueResponse> GetLeaguesEventsAsync(
            int[] leaguesIds,
            FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All,
            FixtureSet fixtureSet = FixtureSet.Auto,
            CancellationToken cancellationToken = default)
        {
            // Adds a FixtureSet choice and returns the league-grouped response instead of bare
            // managers.
            var data = await _oddsService.GetLeagueEventsAsync(
                leaguesIds,
                playerId: _userService.IsAuthenticated ? _userService.User?.Id ?? 0 : 0,
                agentId: _userService.User?.AgentId ?? 0,
                (DTO.Types.FixtureRequestType)fixtureTypeRequest,
                (DTO.Types.FixtureSet)fixtureSet,
                cancellationToken: cancellationToken);

            var mapped = _mapper.Map<LeagueResponse>(data);
            
            // Both Games and Futures are cached, so both must be non-null after mapping.
            UpdateCache(
                mapped.Games.Concat(mapped.Futures).ToArray()
            );
            
            return mapped;
        }

        /// <inheritdoc />
        public async Task<List<League>> GetActiveLeaguesAsync(
            string slug,
            CancellationToken cancellationToken = default)
        {
            // The league list is requested by slug alone, without player or agent ids.
            var data = await _oddsService.GetActiveLeaguesAsync(slug, cancellationToken: cancellationToken);

            return _mapper.Map<List<League>>(data);
        }

        /// <inheritdoc />
        public async Task<Models.Event?> ApplyTransformationAsync(Models.Event @event)
        {
            // Goes out through the DTO model because the odds service works on DTOs. This call can
            // block for up to about 10.5 seconds while GetProfileAsync waits for the profile.
            var oddsServiceModel = _mapper.Map<DTO.Models.Event>(@event);

            var transformed = await _oddsService.ApplyTransformationAsync(oddsServiceModel, await GetProfileAsync());

            return _mapper.Map<Models.Event>(transformed);
        }

        /// <inheritdoc />
        public ValueTask DisposeAsync()
        {
            // The service owns nothing that needs releasing. Disposal only suppresses finalization
            // and completes synchronously.
            GC.SuppressFinalize(this);
            return ValueTask.CompletedTask;
        }

        /// <summary>
        /// Upserts by event id. If two events in one call share an id, the later one wins; for
        /// example, a game and a future both with id 7 leave the future in the cache.
        /// </summary>
        private void UpdateCache(IEnumerable<Models.Event> events)
        {
            foreach (var @event in events)
            {
                if (_cache.ContainsKey(@event.Id))
                {
                    _cache[@event.Id] = @event;
                }
                else
                {
                    _cache.Add(@event.Id, @event);
                }
            }
        }

        /// <inheritdoc />
        public async Task<NavigationDefinitions> GetNavigationAsync(
            FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All,
            bool onlyLive = false,
            CancellationToken cancellationToken = default)
        {
            // Navigation is requested without player or agent ids, optionally limited to live
            // events.
            var response = await _oddsService.GetNavigationAsync(
                (DTO.Types.FixtureRequestType)fixtureTypeRequest,
                onlyLive,
                cancellationToken);

            return _mapper.Map<NavigationDefinitions>(response);
        }

        /// <inheritdoc />
        public async Task<IEventManagerSet> GetPopularSlugAsync(
            string slug,
            FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All,
            CancellationToken cancellationToken = default)
        {
            // Returns popular events for a slug as managers. Unlike the LeagueResponse overload
            // below, it neither checks the slug nor updates the cache.
            var data = await _oddsService.GetPopularSlugAsync(
                slug,
                playerId: _userService.IsAuthenticated ? _userService.User?.Id ?? 0 : 0,
                agentId: _userService.User?.AgentId ?? 0,
                (DTO.Types.FixtureRequestType)fixtureTypeRequest,
                cancellationToken: cancellationToken);

            var mapped = _mapper.Map<List<Models.Event>>(data).Select(evt => new EventManager()
            {
                Event = evt
            });

            return new EventManagerSet { Events = [.. mapped] };
        }
        
        /// <inheritdoc />
        public async Task<LeagueResponse> GetPopularSlugAsync(
            string slug,
            FixtureTypeRequest fixtureTypeRequest = FixtureTypeRequest.All,
            FixtureSet fixtureSet = FixtureSet.Auto,
            CancellationToken cancellationToken = default)
        {
            // Rejects a null or empty slug before any request is made: null throws
            // ArgumentNullException and empty throws ArgumentException.
            ArgumentException.ThrowIfNullOrEmpty(slug);
            
            var data = await _oddsService.GetPopularSlugAsync(
                slug,
                playerId: _userService.IsAuthenticated ? _userService.User?.Id ?? 0 : 0,
                agentId: _userService.User?.AgentId ?? 0,
                (DTO.Types.FixtureRequestType)fixtureTypeRequest,
                (DTO.Types.FixtureSet)fixtureSet,
                cancellationToken: cancellationToken);

            var mapped = _mapper.Map<LeagueResponse>(data);
            
            // As in the league overload, Games and Futures both go into the cache before the
            // response is returned.
            UpdateCache(
                mapped.Games.Concat(mapped.Futures).ToArray()
            );
            
            return mapped;
        }
    }
}
