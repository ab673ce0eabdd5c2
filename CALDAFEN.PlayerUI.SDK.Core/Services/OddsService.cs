/*
 * Fetches sports events, leagues and navigation data from an events HTTP service and returns them
 * as SDK DTOs, with an optional per-profile odds transformation. Every fetch creates the named
 * events client from the factory, builds a relative URL with query parameters, and on a
 * non-success status logs the status and returns null or an empty object instead of throwing.
 * Event results are filtered through HasDgsSportId: events failing that check are dropped, and the
 * dropped count is logged as a warning. ApplyTransformationAsync is separate from fetching:
 * callers pass an already loaded event and a profile, and it round-trips the event through the
 * PRIVETIX model with AutoMapper. Instances hold no mutable state, and the JSON options are static
 * and shared.
 */
using System.Globalization;
using System.Text.Json;

using AutoMapper;

using Microsoft.Extensions.Logging;

using CALDAFEN.PRIVETIX.Engine.Messages.Models;
using CALDAFEN.PRIVETIX.Engine.Service;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Helpers;
using CALDAFEN.PlayerUI.SDK.DTO.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

using PRIVETIXEvent = CALDAFEN.PRIVETIX.Engine.Messages.Components.Event;
using Event = CALDAFEN.PlayerUI.SDK.DTO.Models.Event;

namespace CALDAFEN.PlayerUI.SDK.Core.Services;

/// <summary>
/// Implements IOddsService for the SDK Event type. The single-event GetAsync overloads differ only
/// in which query parameters they add before delegating to GetEventFromUrlAsync. The list methods
/// each repeat the same request, deserialize and filter sequence inline.
/// </summary>
public class OddsService : IOddsService<Event>
{
    /// <summary>
    /// Shared by all the JsonSerializer calls here so that JSON property names match DTO properties
    /// regardless of letter case, for example eventId binding to EventId.
    /// </summary>
    private static readonly JsonSerializerOptions _serializerOptions =
        new()
        {
            PropertyNameCaseInsensitive = true
        };

    /// <summary>
    /// Every request uses the named client HttpClientsConstants.HTTP_CLIENT_EVENTS with a relative
    /// path, so that client must have a base address configured or GetAsync throws.
    /// </summary>
    private readonly IHttpClientFactory _httpClientFactory;

    private readonly IMapper _mapper;
    private readonly ILogger _logger;
    /// <summary>
    /// Supplies the per-profile EventsTransformation used only by ApplyTransformationAsync; the
    /// fetch methods do not use it.
    /// </summary>
    private readonly IDTLFactory _privetixFactory;

    public OddsService(IHttpClientFactory httpClientFactory,
        IMapper mapper,
        ILogger<OddsService> logger,
        IDTLFactory priveTixFactory)
    {
        _httpClientFactory = httpClientFactory;
        _mapper = mapper;
        _logger = logger;
        _privetixFactory = priveTixFactory;
    }

    /// <summary>
    /// Shared tail of the single-event GetAsync overloads. It sends the GET and returns null on a
    /// non-success status; otherwise it reads the body as an Event. It also returns null when that
    /// event fails HasDgsSportId, so callers see the same null for an HTTP failure and for unusable
    /// data.
    /// </summary>
    private async Task<Event?> GetEventFromUrlAsync(string url, CancellationToken cancellationToken = default)
    {
        Event? eventUsa = null;

        HttpResponseMessage httpResponseMessage = await _httpClientFactory
            .CreateClient(HttpClientsConstants.HTTP_CLIENT_EVENTS)
            .GetAsync(url, cancellationToken);

        // Failures are logged and turned into a null result; exceptions from the send or the read,
        // such as a network error or a malformed body, still reach the caller.
        if (!httpResponseMessage.IsSuccessStatusCode)
        {
            _logger.LogError("{statusCode}: {reasonPhrase}", httpResponseMessage.StatusCode, httpResponseMessage.ReasonPhrase);

            return eventUsa;
        }

        eventUsa = await httpResponseMessage.Content.ReadAsAsync<Event>();

        // Applies the same rule the list methods apply with Where: an event that fails the sport
        // id check is discarded rather than returned.
        if (!eventUsa.HasDgsSportId())
        {
            return null;
        }

        return eventUsa;
    }

    /// <summary>
    /// Runs the PRIVETIX transformation for one user profile. It maps the SDK event to the engine's
    /// event, gets a transformer for the profile, applies it and maps the result back. A null
    /// profile or event is returned as passed in, untransformed. A missing transformer or a non-OK
    /// engine status yields null, so a null result means either null input or a failed
    /// transformation.
    /// </summary>
    public async Task<Event?> ApplyTransformationAsync(Event rawEvent, UserProfile profile)
    {
        if (profile == null || rawEvent == null)
        {
            return rawEvent;
        }

        // Mapping to the engine's Event model comes first because ApplyTransformations takes that
        // type, not the SDK DTO.
        PRIVETIXEvent evt = _mapper.Map<PRIVETIXEvent>(rawEvent);

        // The transformer is looked up on every call for the given profile. A null means the
        // engine could not be configured for that profile; this is logged with the profile
        // description and reported as null.
        EventsTransformation? transformer = await _privetixFactory.GetEventsTransformer(profile);
        if (transformer == null)
        {
            _logger.LogError("Error configuring the PRIVETIX for user profile: {profileDescription}", profile.Description);

            return null;
        }

        // ApplyTransformations is a synchronous call, so Task.Run moves that work onto the thread
        // pool and lets the caller await it instead of blocking its own thread.
        PRIVETIXResults privetixResult = await Task.Run(() => transformer.ApplyTransformations(evt));

        // Any status other than OK counts as failure. The engine's description is logged with the
        // event id and profile, and no event is returned.
        if (privetixResult.Response.StatusCode != CALDAFEN.PRIVETIX.Engine.Messages.Enums.StatusCode.OK)
        {
            _logger.LogError("Error in the PRIVETIX process for the event: {eventId} with the user profile: {profileDescription}. The status code was: {privetixStatusCode} and the error message was: {errorMessage}",
                evt.Id, profile.Description, privetixResult.Response.StatusCode, privetixResult.Response.Description);
            return null;
        }

        // The engine returns its own Event type, so the result is mapped back into a new SDK
        // Event; rawEvent itself is not modified.
        Event usaEvent = _mapper.Map<Event>(privetixResult.Event);
        // For these reference types default is null, so the copy runs only when both events have a
        // Sport. The returned event then carries the incoming sport id rather than whatever the
        // round trip through the engine model produced.
        if (usaEvent.Sport != default && rawEvent.Sport != default)
        {
            usaEvent.Sport.Id = rawEvent.Sport.Id;
        }

        return usaEvent;
    }

    public async Task<Event?> GetAsync(uint id, int playerId = 0, int agentId = 0, FixtureRequestType requestType = FixtureRequestType.NonParlayFixture, CancellationToken cancellationToken = default)
    {
        // The enum is cast to int so the query carries its numeric value; for example, id 42 with
        // defaults gives event/42?playerId=0&agentId=0&fixtureType= followed by NonParlayFixture's
        // number.
        var url = $"event/{id}?playerId={playerId}&agentId={agentId}&fixtureType={(int)requestType}";

        return await GetEventFromUrlAsync(url, cancellationToken);
    }

    /// <summary>
    /// Same request as the id-only overload, with a fixtureId filter added to the query.
    /// </summary>
    public async Task<Event?> GetAsync(uint id, ulong fixtureId, int playerId = 0, int agentId = 0, FixtureRequestType requestType = FixtureRequestType.NonParlayFixture, CancellationToken cancellationToken = default)
    {
        var url = $"event/{id}?fixtureId={fixtureId}&playerId={playerId}&agentId={agentId}&fixtureType={requestType}";

        return await GetEventFromUrlAsync(url, cancellationToken);
    }

    /// <summary>
    /// Narrows the event to one period by its number; periodNumber is a ushort, so only values 0 to
    /// 65535 can be sent.
    /// </summary>
    public async Task<Event?> GetAsync(uint id, ushort periodNumber, int playerId = 0, int agentId = 0, FixtureRequestType requestType = FixtureRequestType.NonParlayFixture, CancellationToken cancellationToken = default)
    {
        var url = $"event/{id}?periodNumber={periodNumber}&playerId={playerId}&agentId={agentId}&fixtureType={(int)requestType}";

        return await GetEventFromUrlAsync(url, cancellationToken);
    }

    /// <summary>
    /// Adds a market type filter, sent as the enum's numeric value, on top of the fixture filter.
    /// </summary>
    public async Task<Event?> GetAsync(uint id, ulong fixtureId, MarketType marketType, int playerId = 0, int agentId = 0, FixtureRequestType requestType = FixtureRequestType.NonParlayFixture, CancellationToken cancellationToken = default)
    {
        var url = $"event/{id}?fixtureId={fixtureId}&marketType={(int)marketType}&playerId={playerId}&agentId={agentId}&fixtureType={(int)requestType}";

        return await GetEventFromUrlAsync(url, cancellationToken);
    }

    /// <summary>
    /// Combines the fixture, market type and period filters in one request; all other parameters
    /// are sent the same way as in the shorter overloads.
    /// </summary>
    public async Task<Event?> GetAsync(uint id, ulong fixtureId, MarketType marketType, ushort periodNumber, int playerId = 0, int agentId = 0, FixtureRequestType requestType = FixtureRequestType.NonParlayFixture, CancellationToken cancellationToken = default)
    {
        var url = $"event/{id}?fixtureId={fixtureId}&marketType={(int)marketType}&periodNumber={periodNumber}&playerId={playerId}&agentId={agentId}&fixtureType={(int)requestType}";

        return await GetEventFromUrlAsync(url, cancellationToken);
    }

    /// <summary>
    /// Loads all events for a sport slug. A non-success status yields an empty list, and events
    /// failing HasDgsSportId are removed before returning. Callers therefore never get null and
    /// need not re-check sport ids.
    /// </summary>
    public async Task<List<Event>> GetAsync(string slug, double gmtOffset = 0, int playerId = 0, int agentId = 0, FixtureRequestType requestType = FixtureRequestType.NonParlayFixture, CancellationToken cancellationToken = default)
    {
        HttpClient httpClient = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_EVENTS);

        _logger.LogInformation("Loading events for slug: {slug}.", slug);

        // gmtOffset is formatted with the invariant culture so the path always uses a dot: -3.5 is
        // sent as -3.5, where a comma-decimal culture would produce -3,5. The slug is inserted
        // into the path as given.
        var response = await httpClient.GetAsync($"events/sport/{slug}/{gmtOffset.ToString(CultureInfo.InvariantCulture)}?playerId={playerId}&agentId={agentId}&fixtureType={(int)requestType}", cancellationToken);

        if (!response.IsSuccessStatusCode)
        {
            _logger.LogError("Error loading events for slug: {slug} with the status code: {statusCode} and reason phrase: {reasonPhrase}",
                slug, response.StatusCode, response.ReasonPhrase);
            return new List<Event>();
        }

        await response.Content.ReadAsStringAsync(cancellationToken);

        // A body that is the JSON literal null deserializes to null, and the ?? turns it into an
        // empty list, so the filtering below always has a list to work on.
        var events = await JsonSerializer.DeserializeAsync<List<Event>>(response.Content.ReadAsStream(cancellationToken), _serializerOptions, cancellationToken) ?? new List<Event>();

        // The count before filtering is kept so the number of dropped events can be reported.
        int originalEventCount = events.Count;
        events = events.Where(evt => evt.HasDgsSportId()).ToList();

        _logger.LogInformation("Loaded: {eventCount} events for the slug: {slug}.", events.Count, slug);
        // Worked example: if 12 events are deserialized and 9 pass HasDgsSportId, the log says
        // Loaded: 9 and a warning reports 3. When nothing is dropped, no warning is written.
        int eventWithoutDgsId = originalEventCount - events.Count;
        if (eventWithoutDgsId > 0)
        {
            _logger.LogWarning("Exists {eventWithoutDgsId} events without dgs id.", eventWithoutDgsId);
        }

        return events;
    }

    /// <summary>
    /// Loads the home page events with the same flow as the slug overload: empty list on failure,
    /// then sport-id filtering. When no offset is given, -8 is sent.
    /// </summary>
    public async Task<List<Event>> GetHomeEventsAsync(int playerId = 0, int agentId = 0, double gmtOffset = -8, FixtureRequestType requestType = FixtureRequestType.NonParlayFixture, CancellationToken cancellationToken = default)
    {
        HttpClient httpClient = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_EVENTS);

        _logger.LogInformation("Loading events for home with player id: {playerId}.", playerId);

        // The offset is the only path segment after events/home. It is formatted invariantly, so
        // 5.5 is sent as 5.5 in any culture.
        var response = await httpClient.GetAsync($"events/home/{gmtOffset.ToString(CultureInfo.InvariantCulture)}?playerId={playerId}&agentId={agentId}&fixtureType={(int)requestType}", cancellationToken);

        if (!response.IsSuccessStatusCode)
        {
            _logger.LogError("Error loading events for home with the status code: {statusCode} and reason phrase: {reasonPhrase}",
                response.StatusCode, response.ReasonPhrase);
            return new List<Event>();
        }

        await response.Content.ReadAsStringAsync(cancellationToken);

        var events = await JsonSerializer.DeserializeAsync<List<Event>>(response.Content.ReadAsStream(cancellationToken), _serializerOptions, cancellationToken) ?? new List<Event>();

        int originalEventCount = events.Count;
        events = events.Where(evt => evt.HasDgsSportId()).ToList();

        _logger.LogInformation("Loaded: {eventCount} events for home.", events.Count);
        int eventWithoutDgsId = originalEventCount - events.Count;
        if (eventWithoutDgsId > 0)
        {
            _logger.LogWarning("Exists {eventWithoutDgsId} events without dgs id.", eventWithoutDgsId);
        }

        return events;
    }

    /// <summary>
    /// Loads the active leagues for a slug, sorted by Weight descending and then by Name ascending
    /// to break ties; leagues are not filtered. For example, (5,B), (5,A), (10,C) come back as C,
    /// A, B. A non-success status or a null body both yield an empty list.
    /// </summary>
    public async Task<List<League>> GetActiveLeaguesAsync(string slug, int agentId = 0, CancellationToken cancellationToken = default)
    {
        HttpClient httpClient = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_EVENTS);

        _logger.LogInformation("Loading active leagues for: {slug}.", slug);
        HttpResponseMessage response = await httpClient.GetAsync($"leagues/active/{slug}?agentId={agentId}", cancellationToken);

        if (!response.IsSuccessStatusCode)
        {
            _logger.LogError("Error loading active leagues for {slug} with the status code: {statusCode} and reason phrase: {reasonPhrase}",
                slug, response.StatusCode, response.ReasonPhrase);
            return new List<League>();
        }

        // [] is a C# collection expression that creates an empty List<League> when the body
        // deserializes to null.
        var leagues = await JsonSerializer.DeserializeAsync<List<League>>(response.Content.ReadAsStream(cancellationToken), _serializerOptions, cancellationToken) ?? [];

        // The sorting happens here, so callers get this order whatever order the response listed
        // the leagues in.
        List<League> orderedLeagues = new List<League>();
        orderedLeagues.AddRange(leagues.OrderByDescending(league => league.Weight).ThenBy(league => league.Name));

        return orderedLeagues;
    }

    /// <summary>
    /// Loads events for a single league id, sent as the id query parameter. It follows the same
    /// empty-on-failure and sport-id filtering flow as the other list methods.
    /// </summary>
    public async Task<List<Event>> GetLeagueEventsAsync(uint leagueId, int playerId = 0, int agentId = 0, FixtureRequestType requestType = FixtureRequestType.NonParlayFixture, CancellationToken cancellationToken = default)
    {
        HttpClient httpClient = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_EVENTS);

        _logger.LogInformation("Loading events for league: {leagueId}.", leagueId);

        var response = await httpClient.GetAsync($"events/leagues?id={leagueId}&playerId={playerId}&agentId={agentId}&fixtureType={(int)requestType}", cancellationToken);

        if (!response.IsSuccessStatusCode)
        {
            _logger.LogError("Error loading events for league: {leagueId} with the status code: {statusCode} and reason phrase: {reasonPhrase}",
                leagueId, response.StatusCode, response.ReasonPhrase);
            return new List<Event>();
        }

        await response.Content.ReadAsStringAsync(cancellationToken);

        var events = await JsonSerializer.DeserializeAsync<List<Event>>(response.Content.ReadAsStream(cancellationToken), _serializerOptions, cancellationToken) ?? new List<Event>();

        int originalEventCount = events.Count;
        events = events.Where(evt => evt.HasDgsSportId()).ToList();

        _logger.LogInformation("Loaded: {eventCount} events for the league: {leagueId}.", events.Count, leagueId);
        int eventWithoutDgsId = originalEventCount - events.Count;
        if (eventWithoutDgsId > 0)
        {
            _logger.LogWarning("Exists {eventWithoutDgsId} events without dgs id.", eventWithoutDgsId);
        }

        return events;
    }

    /// <summary>
    /// Older multi-league overload that returns a flat list; the overload taking a FixtureSet
    /// returns games and futures separately.
    /// </summary>
    [Obsolete]
    public async Task<List<Event>> GetLeagueEventsAsync(int[] leaguesId, int playerId = 0, int agentId = 0, FixtureRequestType requestType = FixtureRequestType.NonParlayFixture, CancellationToken cancellationToken = default)
    {
        HttpClient httpClient = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_EVENTS);

        // Each id becomes its own id parameter, so the server receives a repeated key: [3, 7]
        // joins to id=3&id=7. An empty array adds no id parameters.
        IEnumerable<string> leagueIds = leaguesId.Select(leagueId => $"id={leagueId}");

        _logger.LogInformation("Loading events for league: {leagueId}.", leaguesId);

        var response = await httpClient.GetAsync($"events/leagues?{string.Join("&", leagueIds)}&playerId={playerId}&agentId={agentId}&fixtureType={(int)requestType}", cancellationToken);

        if (!response.IsSuccessStatusCode)
        {
            _logger.LogError("Error loading events for league: {leagueId} with the status code: {statusCode} and reason phrase: {reasonPhrase}",
                leaguesId, response.StatusCode, response.ReasonPhrase);
            return new List<Event>();
        }

        var events = await JsonSerializer.DeserializeAsync<List<Event>>(response.Content.ReadAsStream(cancellationToken), _serializerOptions, cancellationToken) ?? new List<Event>();

        int originalEventCount = events.Count;
        events = events.Where(evt => evt.HasDgsSportId()).ToList();

        _logger.LogInformation("Loaded: {eventCount} events for the league: {leagueId}.", events.Count, leaguesId);
        int eventWithoutDgsId = originalEventCount - events.Count;
        if (eventWithoutDgsId > 0)
        {
            _logger.LogWarning("Exists {eventWithoutDgsId} events without dgs id.", eventWithoutDgsId);
        }

        return events;
    }

    /// <summary>
    /// Loads events for several leagues as a LeagueResponse and asks the server for the chosen
    /// FixtureSet. Games and futures are filtered by HasDgsSportId separately, but the loaded and
    /// dropped counts are logged as combined totals.
    /// </summary>
    public async Task<LeagueResponse> GetLeagueEventsAsync(int[] leaguesId, int playerId = 0, int agentId = 0, FixtureRequestType requestType = FixtureRequestType.NonParlayFixture, FixtureSet fixtureSet = FixtureSet.All, CancellationToken cancellationToken = default)
    {
        HttpClient httpClient = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_EVENTS);

        IEnumerable<string> leagueIds = leaguesId.Select(leagueId => $"id={leagueId}");

        _logger.LogInformation("Loading events for league: {leagueId}.", leaguesId);

        // fixtureSet is interpolated without a cast, so set carries the enum member's name (All by
        // default), whereas fixtureType is sent as a number.
        var response = await httpClient.GetAsync($"events/leagues?{string.Join("&", leagueIds)}&playerId={playerId}&agentId={agentId}&fixtureType={(int)requestType}&set={fixtureSet}", cancellationToken);

        if (!response.IsSuccessStatusCode)
        {
            _logger.LogError("Error loading events for league: {leagueId} with the status code: {statusCode} and reason phrase: {reasonPhrase}",
                leaguesId, response.StatusCode, response.ReasonPhrase);
            return new LeagueResponse();
        }

        // On a null body an empty LeagueResponse is used. The code below reads Games and Futures
        // directly, so it relies on those lists being non-null in whichever LeagueResponse
        // results.
        LeagueResponse leagueResponse = await JsonSerializer.DeserializeAsync<LeagueResponse>(response.Content.ReadAsStream(cancellationToken), _serializerOptions, cancellationToken) ?? new LeagueResponse();

        // Worked example: with 10 games and 4 futures, of which 1 game and 2 futures fail
        // HasDgsSportId, the log says Loaded: 11 and a warning reports 3 events without the id.
        int originalEventCount = leagueResponse.Games.Count + leagueResponse.Futures.Count;
        leagueResponse.Games = leagueResponse.Games.Where(evt => evt.HasDgsSportId()).ToList();
        leagueResponse.Futures = leagueResponse.Futures.Where(evt => evt.HasDgsSportId()).ToList();

        _logger.LogInformation("Loaded: {eventCount} events for the league: {leagueId}.", leagueResponse.Games.Count + leagueResponse.Futures.Count, leaguesId);
        int eventWithoutDgsId = originalEventCount - (leagueResponse.Games.Count + leagueResponse.Futures.Count);
        if (eventWithoutDgsId > 0)
        {
            _logger.LogWarning("Exists {eventWithoutDgsId} events without dgs id.", eventWithoutDgsId);
        }

        return leagueResponse;
    }

    /// <summary>
    /// Fetches the navigation items for a fixture type and returns them as deserialized, with no
    /// filtering. An empty NavigationResponse is returned both for a failed request and for a null
    /// body.
    /// </summary>
    public async Task<NavigationResponse> GetNavigationAsync(FixtureRequestType requestType = FixtureRequestType.NonParlayFixture, bool onlyLive = false, CancellationToken cancellationToken = default)
    {
        HttpClient httpClient = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_EVENTS);

        _logger.LogInformation("Loading the navigation items with fixtureType={fixtureType}", requestType);

        // onlyLive is interpolated through bool.ToString, so the query reads live=True or
        // live=False.
        var response = await httpClient.GetAsync($"navigation?fixtureType={(int)requestType}&live={onlyLive}", cancellationToken);

        if (!response.IsSuccessStatusCode)
        {
            _logger.LogError("Error loading the navigation items with the status code: {statusCode} and reason phrase: {reasonPhrase}",
                response.StatusCode, response.ReasonPhrase);
            return new NavigationResponse();
        }

        // Unlike the event methods, there is no HasDgsSportId step here.
        return await JsonSerializer.DeserializeAsync<NavigationResponse>(response.Content.ReadAsStream(cancellationToken), _serializerOptions, cancellationToken) ?? new NavigationResponse();
    }

    /// <summary>
    /// Obsolete flat-list variant of the popular-slug request; the overload taking a FixtureSet
    /// returns a LeagueResponse with games and futures kept apart.
    /// </summary>
    [Obsolete]
    public async Task<List<Event>> GetPopularSlugAsync(string slug, int playerId = 0, int agentId = 0, FixtureRequestType requestType = FixtureRequestType.NonParlayFixture, CancellationToken cancellationToken = default)
    {
        HttpClient httpClient = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_EVENTS);

        _logger.LogInformation("Loading events for popular slug: {slug}.", slug);

        // The slug goes into the path after events/popular; unlike the sport-slug request, no GMT
        // offset is sent.
        var response = await httpClient.GetAsync($"events/popular/{slug}?playerId={playerId}&agentId={agentId}&fixtureType={(int)requestType}", cancellationToken);

        if (!response.IsSuccessStatusCode)
        {
            _logger.LogError("Error loading events for popular slug: {slug} with the status code: {statusCode} and reason phrase: {reasonPhrase}",
                slug, response.StatusCode, response.ReasonPhrase);
            return new List<Event>();
        }

        await response.Content.ReadAsStringAsync(cancellationToken);

        var events = await JsonSerializer.DeserializeAsync<List<Event>>(response.Content.ReadAsStream(cancellationToken), _serializerOptions, cancellationToken) ?? new List<Event>();

        int originalEventCount = events.Count;
        events = events.Where(evt => evt.HasDgsSportId()).ToList();

        _logger.LogInformation("Loaded: {eventCount} events for the slug: {slug}.", events.Count, slug);
        int eventWithoutDgsId = originalEventCount - events.Count;
        if (eventWithoutDgsId > 0)
        {
            _logger.LogWarning("Exists {eventWithoutDgsId} events without dgs id.", eventWithoutDgsId);
        }

        return events;
    }

    /// <summary>
    /// Loads popular events for a slug as a LeagueResponse, sending the FixtureSet by its enum
    /// name. Games and futures are filtered by HasDgsSportId the same way as in the multi-league
    /// overload, and their combined counts are logged.
    /// </summary>
    public async Task<LeagueResponse> GetPopularSlugAsync(string slug, int playerId = 0, int agentId = 0, FixtureRequestType requestType = FixtureRequestType.NonParlayFixture, FixtureSet fixtureSet = FixtureSet.All, CancellationToken cancellationToken = default)
    {
        HttpClient httpClient = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_EVENTS);

        _logger.LogInformation("Loading events for popular slug: {slug}.", slug);

        var response = await httpClient.GetAsync($"events/popular/{slug}?playerId={playerId}&agentId={agentId}&fixtureType={(int)requestType}&set={fixtureSet}", cancellationToken);

        if (!response.IsSuccessStatusCode)
        {
            _logger.LogError("Error loading events for popular slug: {slug} with the status code: {statusCode} and reason phrase: {reasonPhrase}",
                slug, response.StatusCode, response.ReasonPhrase);
            return new LeagueResponse();
        }

        await response.Content.ReadAsStringAsync(cancellationToken);

        LeagueResponse events = await JsonSerializer.DeserializeAsync<LeagueResponse>(response.Content.ReadAsStream(cancellationToken), _serializerOptions, cancellationToken) ?? new LeagueResponse();

        // Both lists are counted before they are replaced, so the difference computed below is the
        // total removed across games and futures together.
        int originalEventCount = events.Games.Count + events.Futures.Count;
        events.Games = events.Games.Where(evt => evt.HasDgsSportId()).ToList();
        events.Futures = events.Futures.Where(evt => evt.HasDgsSportId()).ToList();

        _logger.LogInformation("Loaded: {eventCount} events for the slug: {slug}.", events.Games.Count + events.Futures.Count, slug);
        int eventWithoutDgsId = originalEventCount - (events.Games.Count + events.Futures.Count);
        if (eventWithoutDgsId > 0)
        {
            _logger.LogWarning("Exists {eventWithoutDgsId} events without dgs id.", eventWithoutDgsId);
        }

        return events;
    }
}
