/*
 * Answers lookups and queries over a shared list of event managers: single events by id, new sets
 * narrowed to a league, sport or second half, and merged lists of leagues, sports and fixtures.
 * Most queries skip disabled entries, but GetUpcomingFixtures, GetLiveEvents, GetSecondHalfEvents
 * and GetLiveFixtures do not check Enabled. Each narrowed set gets its own new list that still
 * refers to the same IEventManager objects.
 */
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Exceptions;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Services;

public class EventManagerSet : IEventManagerSet
{
    public required List<IEventManager> Events { get; init; }

    public IEventManager GetEvent(uint id)
    {         
        // Only enabled entries match, and with duplicate ids the first in list order wins; a
        // missing or disabled id throws with the id attached.
        var item = Events.FirstOrDefault(e => e.Id == id && e.Enabled);
        if (item == null)
        {
            throw new EventNotFoundException() { EventId = id };
        }
        return item;
    }

    public bool TryGetEvent(uint id, out IEventManager item)
    {
        bool result = false;
        item = null;

        // Matches exactly as GetEvent does, but a miss returns false with item left null instead
        // of throwing.
        var match = Events.FirstOrDefault(e => e.Id == id && e.Enabled);
        if (match != null)
        {
            item = match;
            result = true;
        }

        return result;
    }

    public IEventManagerSet GetEventsForLeague(uint leagueId)
    {
        return new EventManagerSet()
        {
            Events = Events.Where(evt => evt.Enabled)
            .Where(evt => evt.Event.LeagueId == leagueId)
            .Where(evt => !evt.Event.IsLive || evt.Event.State is not Enums.LiveCompetitionState.Finished)
            .ToList()
        };
    }

    public IEventManagerSet GetEventsForSport(uint sportId)
    {
        return new EventManagerSet()
        {
            Events = Events.Where(evt => evt.Enabled&& evt.GetSport()?.Id == sportId).ToList()
        };
    }

    public List<League> GetLeagues() => Events.Where(evt => evt.Enabled).Select(evt => evt.GetLeague()).Where(league => league is not null)
        .Distinct().OrderByDescending(league => league?.Weight).ThenBy(league => league?.Name)
        .ToList() ?? [];

    public List<Fixture> GetMainFixtures() => Events.Where(evt => evt.Enabled).Select(evt => evt.GetMainFixture()).Where(fixture => fixture is not null).ToList() ?? [];

    public List<Fixture> GetSecondHalfFixtures() => Events.Where(evt => evt.Enabled).Select(evt => evt.GetSecondHalfFixtures()).Where(fixtures => fixtures is not null).
        Aggregate(new List<Fixture>(), (acc, element) =>
        {
            acc.AddRange(element);
            return acc;
        }).ToList() ?? [];

    /// <summary>
    /// Keeps the first sport seen for each Id.
    /// </summary>
    public List<Sport> GetSports() => Events.Where(evt => evt.Enabled).Select(evt => evt.GetSport()).Where(sport => sport is not null).DistinctBy(sport => sport?.Id).ToList() ?? [];

    public List<Fixture> GetUpcomingFixtures(bool onlyMainFixtures = false)
    {
        var upcomingFixtures = new List<Fixture>();
        foreach (var entry in Events)
        {           
            // An event throwing EventHasNoFixturesException is skipped so the others are still
            // collected; any other exception propagates.
            try
            {
                var fixtures = entry.GetUpcomingFixtures(onlyMainFixtures);
                upcomingFixtures.AddRange(fixtures);
            }
            catch (EventHasNoFixturesException)
            {
                continue;
            }                
        }
        return upcomingFixtures;
    }

    public List<IEventManager> GetFutureEvents() => Events.Where(evt => evt.Enabled).Where(evt => evt.IsFuture()).ToList();

    /// <summary>
    /// Disabled events are included here.
    /// </summary>
    public List<IEventManager> GetLiveEvents() => Events.Where(evt => evt.HasLiveFixtures()).ToList();

    public IEventManagerSet GetSecondHalfEvents() => new EventManagerSet()
    {
        Events = [.. Events.Where(evt => evt.IsSecondHalf())]
    };

    public List<Fixture> GetLiveFixtures()
    {
        List<Fixture> fixtures = [];
        foreach (var entry in Events)
        {
            // Same skip rule as GetUpcomingFixtures: only EventHasNoFixturesException is
            // swallowed.
            try
            {
                var liveFixtures = entry.GetLiveFixtures();
                fixtures.AddRange(liveFixtures);
            }
            catch (EventHasNoFixturesException)
            {
                continue;
            }
        }
        return fixtures;
    }
}
