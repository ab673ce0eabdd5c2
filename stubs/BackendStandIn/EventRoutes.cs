// Stand-in for the backend's event routes (see README): events by id, sport slug, league ids,
// popular slug and home; active leagues; navigation counts. All anonymous; the events are priced for
// the player playerId names (Pricing), raw for anyone else.
// Stand-in-only route: POST standin/move-price {"EventId","MarketId","Index","Side","Price"} moves one
// odd's price and pushes the changed event on hubs/events to its event, league and sport groups.
using System.Text.Json;
using Microsoft.AspNetCore.SignalR;
using CALDAFEN.PlayerUI.SDK.DTO.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace BackendStandIn;

public record PriceMove(uint EventId, ulong MarketId, ushort Index, OddSide Side, int Price);

public static class EventRoutes
{
    public static void Map(WebApplication app)
    {
        app.MapGet("event/{id}", async (uint id, ulong? fixtureId, ushort? periodNumber, string? marketType, string? fixtureType, int? playerId, Store store, Pricing pricing) =>
        {
            var price = await pricing.ForAsync(playerId);
            lock (store.Lock)
            {
                Event? found = store.FindEvent(id);
                if (found is null || !Matches(found, fixtureType) || price(found) is not Event priced)
                {
                    return Results.NotFound();
                }
                MarketType? type = Enum.TryParse(marketType, true, out MarketType t) ? t : null;
                return StandIn.Send(priced with
                {
                    Markets = priced.Markets.Where(m => (fixtureId is null || m.FixtureId == fixtureId)
                        && (type is null || m.Type == type) && (periodNumber is null || m.PeriodNumber == periodNumber)).ToList()
                });
            }
        });

        app.MapGet("events/sport/{slug}/{gmtOffset}", async (string slug, string gmtOffset, string? fixtureType, int? playerId, Store store, Pricing pricing) =>
        {
            var price = await pricing.ForAsync(playerId);
            lock (store.Lock)
            {
                SportData? sport = store.Data.Sports.FirstOrDefault(s => s.Slug == slug);
                return sport is null
                    ? Results.NotFound()
                    : StandIn.Send(Ordered(store.Data.Events.Where(e => e.SportId == sport.Id && Matches(e, fixtureType)), price));
            }
        });

        app.MapGet("events/home/{gmtOffset}", async (string gmtOffset, string? fixtureType, int? playerId, Store store, Pricing pricing) =>
        {
            var price = await pricing.ForAsync(playerId);
            lock (store.Lock)
            {
                return StandIn.Send(Ordered(store.Data.Events.Where(e => !IsFuture(e) && Matches(e, fixtureType)), price));
            }
        });

        // Without "set" the answer is the bare array of the older client call; with it, a LeagueResponse.
        app.MapGet("events/leagues", async (uint[] id, string? fixtureType, string? set, int? playerId, Store store, Pricing pricing) =>
        {
            var price = await pricing.ForAsync(playerId);
            lock (store.Lock)
            {
                var events = store.Data.Events.Where(e => id.Contains(e.LeagueId) && Matches(e, fixtureType));
                string title = string.Join(", ", id.Select(store.League).OfType<LeagueData>().Select(l => l.Name));
                return set is null ? StandIn.Send(Ordered(events, price)) : StandIn.Send(Response(title, events, set, price));
            }
        });

        app.MapGet("events/popular/{slug}", async (string slug, string? fixtureType, string? set, int? playerId, Store store, Pricing pricing) =>
        {
            var price = await pricing.ForAsync(playerId);
            lock (store.Lock)
            {
                LeagueData? league = store.Data.Leagues.FirstOrDefault(l => l.PopularSlug == slug);
                if (league is null)
                {
                    return Results.NotFound();
                }
                var events = store.Data.Events.Where(e => e.LeagueId == league.Id && Matches(e, fixtureType));
                return set is null ? StandIn.Send(Ordered(events, price)) : StandIn.Send(Response(league.Name, events, set, price));
            }
        });

        app.MapGet("leagues/active/{slug}", (string slug, Store store) =>
        {
            lock (store.Lock)
            {
                SportData? sport = store.Data.Sports.FirstOrDefault(s => s.Slug == slug);
                return StandIn.Send(store.Data.Leagues
                    .Where(l => l.SportId == sport?.Id && store.Data.Events.Any(e => e.LeagueId == l.Id))
                    .Select(l => new League { Id = l.Id, Name = l.Name, Weight = l.Weight }));
            }
        });

        app.MapGet("navigation", (string? fixtureType, bool? live, Store store) =>
        {
            lock (store.Lock)
            {
                var events = store.Data.Events.Where(e => Matches(e, fixtureType) && (live != true || e.IsLive)).ToList();
                return StandIn.Send(new NavigationResponse
                {
                    Popular = Items(store.Data.Leagues.Where(l => l.PopularSlug is not null),
                        l => l.Name, l => l.PopularSlug!, l => events.Count(e => e.LeagueId == l.Id)),
                    Sports = Items(store.Data.Sports, s => s.Name, s => s.Slug, s => events.Count(e => e.SportId == s.Id)),
                    // Live counts every live event, whatever fixture type the rest is asked for.
                    Live = Items(store.Data.Sports, s => s.Name, s => s.Slug, s => store.Data.Events.Count(e => e.SportId == s.Id && e.IsLive))
                });
            }
        });

        app.MapPost("standin/move-price", async (PriceMove move, Store store, IHubContext<EventsHub> hub) =>
        {
            Event changed;
            lock (store.Lock)
            {
                Event? found = store.FindEvent(move.EventId);
                Odd? odd = found?.Markets.FirstOrDefault(m => m.Id == move.MarketId)?.Odds?
                    .FirstOrDefault(o => o.Index == move.Index && o.Side == move.Side);
                if (odd is null)
                {
                    return Results.NotFound();
                }
                odd.Price = move.Price;
                // A copy, so the push is not serialized while another request changes the data.
                changed = JsonSerializer.Deserialize<Event>(JsonSerializer.Serialize(found))!;
            }
            await hub.Clients.Groups(GroupHub.EventGroup(changed.Id), GroupHub.LeagueGroup(changed.LeagueId),
                GroupHub.SportGroup(changed.SportId)).SendAsync("Notify", changed);
            return StandIn.Send(changed);
        });
    }

    /// <summary>
    /// fixtureType arrives as a number or a name; values other than pregame/live only mean all.
    /// </summary>
    private static bool Matches(Event e, string? fixtureType) =>
        (Enum.TryParse(fixtureType, true, out FixtureRequestType type) ? type : FixtureRequestType.All) switch
        {
            FixtureRequestType.PregameOnly => !e.IsLive,
            FixtureRequestType.LiveOnly => e.IsLive,
            _ => true
        };

    private static bool IsFuture(Event e) => e.Type is CompetitionType.Season or CompetitionType.Tournament;

    private static List<Event> Ordered(IEnumerable<Event> events, Func<Event, Event?> price) =>
        events.OrderByDescending(e => e.IsLive).ThenBy(e => e.Fixtures.Min(f => f.Date)).Select(price).OfType<Event>().ToList();

    private static LeagueResponse Response(string title, IEnumerable<Event> events, string set, Func<Event, Event?> price)
    {
        List<Event> games = Ordered(events.Where(e => !IsFuture(e)), price), futures = Ordered(events.Where(IsFuture), price);
        FixtureSet fixtureSet = Enum.TryParse(set, true, out FixtureSet s) ? s : FixtureSet.All;
        return new LeagueResponse
        {
            Title = title,
            HasGames = games.Count > 0,
            HasFutures = futures.Count > 0,
            // Auto gives the games, or the futures when there are no games.
            Games = fixtureSet is FixtureSet.Game or FixtureSet.All || (fixtureSet == FixtureSet.Auto && games.Count > 0) ? games : [],
            Futures = fixtureSet is FixtureSet.Future or FixtureSet.All || (fixtureSet == FixtureSet.Auto && games.Count == 0) ? futures : []
        };
    }

    private static NavigationItem[] Items<T>(IEnumerable<T> source, Func<T, string> name, Func<T, string> slug, Func<T, int> amount) =>
        source.Select(x => new NavigationItem { Name = name(x), Slug = slug(x), Amount = amount(x) })
            .Where(item => item.Amount > 0).ToArray();
}
