/*
 * EventManager wraps one Event and answers the UI's questions about its fixtures, markets, periods
 * and odds. Most fixture queries join Event.Markets to Event.Fixtures on FixtureId, filter by
 * period, online status and odds, and split props (non-Regular fixtures of a MatchUp event) from
 * regular fixtures. They then fill each chosen fixture's Markets through GetMarketsForFixture.
 * That method also links each market back to its fixture and period and each odd to its market and
 * contestant, so the queries change the shared Event graph as well as reading it. Event must be
 * set before any call, and many methods throw EventHasNoFixturesException when the event has no
 * fixtures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALDAFEN.PlayerUI.ClientsCore.Events.Exceptions;
using CALDAFEN.PlayerUI.ClientsCore.Events.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Extensions;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Services
{
    public class EventManager : IEventManager
    {
        #region Properties
        /// <summary>
        /// The one object graph every member reads and many members change; required, so most
        /// members dereference it without a null check.
        /// </summary>
        public required Event Event { get; set; }

        public uint Id => Event.Id;

        /// <summary>
        /// A null event name comes back as an empty string.
        /// </summary>
        public string Name => Event.Name ?? "";

        /// <summary>
        /// Needs the competition status On and at least one period On; a null Periods gives null,
        /// and null == true is false.
        /// </summary>
        public bool Enabled => Event.Status == Enums.CompetitionStatus.On && Event.Periods?.Any(p => p.Status == Enums.PeriodStatus.On) == true;

        /// <summary>
        /// Uses Event?. so a missing Event reads as not live instead of throwing.
        /// </summary>
        public bool IsLive => Event?.IsLive ?? false;

        #endregion

        #region Event Exceptions

        /// <summary>
        /// Never returns null: the caller gets a League or an exception carrying the event.
        /// </summary>
        public League GetLeague()
        {
            return Event.League ?? throw new EventHasNoLeagueException{ Event = Event};
        }

        public Sport GetSport()
        {
            return Event.Sport ?? throw new EventHasNoSportException{ Event = Event};
        }
        #endregion

        /// <summary>
        /// Returns only On periods, so a list whose periods are all off gives an empty result; only
        /// a null Periods throws.
        /// </summary>
        public List<Period> GetPeriods()
        {
            return Event.Periods?
                    .Where(p => p.Status == Enums.PeriodStatus.On)
                    .ToList()
                ?? throw new EventHasNoPeriodsException { Event = Event };
        }

        public bool IsSecondHalf() => Event.IsSecondHalf();

        /// <summary>
        /// The join keeps only markets whose FixtureId matches a fixture, so orphan markets are
        /// dropped. Unlike GetMarketsForFixture it ignores fixture status and odds count, and it
        /// does not store the result on fixture.Markets.
        /// </summary>
        public List<Market> GetMarkets(bool includeOffline = false)
        {
            // Missing fixtures or markets give an empty list here rather than an exception.
            if(Event.Fixtures == null || Event.Markets == null)
                return [];

            // Join fixtures and markets based on their IDs
            var markets = Event.Fixtures
                .Join(Event.Markets,
                    fixture => fixture.Id,
                    market => market.FixtureId,
                    (fixture, market) => new
                    {
                        Fixture = fixture,
                        Market = market
                    })
                .ToList();


            // Create the resulting list of markets
            var allMarkets = new List<Market>();
            foreach (var item in markets)
            {
                (var fixture, var market) = (item.Fixture, item.Market);
                if (!includeOffline && market.Status != Enums.Status.Online)
                    continue;

                // ??= fills only links that are missing, so links set earlier by
                // GetMarketsForFixture or other code are kept. Period stays null when no period
                // has the market's PeriodNumber.
                market.Fixture ??= fixture;
                market.Period ??= Event.Periods?.FirstOrDefault(p => p.Number == market.PeriodNumber);

                if (market.Odds != null)
                    foreach (var odd in market.Odds)
                    {
                        odd.MarketId ??= market.Id;
                        odd.Market ??= market;
                        // The contestant is searched only among this fixture's contestants, so an
                        // odd whose ContestantId is absent keeps a null Contestant.
                        odd.Contestant ??= fixture.Contestants?.FirstOrDefault(c => c.Id == odd.ContestantId);
                    }

                allMarkets.Add(market);
            }
            return allMarkets;
        }
        /// <summary>
        /// Returns regular fixtures that have at least one online market with odds in the period.
        /// Example: fixture A with one such market in period 1 is returned for periodNumber 1, but
        /// not for 2 unless it also has a qualifying market there.
        /// </summary>
        public List<Fixture> GetFixturesForPeriod(ushort periodNumber)
        {
            if (Event.Fixtures == null || Event.Fixtures.Count == 0)
                throw new EventHasNoFixturesException { Event = Event };

            // The join yields one fixture per qualifying market, so a fixture with three such
            // markets appears three times; Distinct and then DistinctBy on Id collapse the
            // repeats. A null Markets makes the whole chain null, which ends as an empty list.
            var fixtures = Event.Markets?
                .Where(market => market.PeriodNumber == periodNumber && market.Odds?.Count > 0 && market.Status == Enums.Status.Online)
                .Join(Event.Fixtures,
                    m => m.FixtureId,
                    f => f.Id,
                    (m, f) => f)
                .Where(fixture => !IsFixtureAProp(fixture))
                .Where(fixture => fixture.Status == Enums.FixtureStatus.On)
                .Select(fixture => fixture)
                .Distinct();

            var query = fixtures?.Select(fixture =>
                {
                    // Markets are loaded only when empty, and the load takes every online market
                    // with odds for the fixture across all periods, not just this one. It runs
                    // lazily inside ToList, and its exceptions are not caught.
                    if (fixture.Markets == null || fixture.Markets.Count == 0)
                        fixture.Markets = GetMarketsForFixture(fixture.Id);

                    fixture.Event ??= Event;

                    return fixture;
                }).DistinctBy(f => f.Id).OrderBy(f => f.Name);

            return query?.ToList() ?? [];
        }

        /// <summary>
        /// Unlike GetFixturesForPeriod, the market filter checks only the period number, so a prop
        /// whose markets in this period are offline or without odds still qualifies. Fixtures for
        /// which ContainsGroups is true for excludePropGroups are dropped.
        /// </summary>
        public List<Fixture> GetPropsForPeriod(ushort periodNumber, params string[] excludePropGroups)
        {
            if (Event.Fixtures == null || Event.Fixtures.Count == 0)
                throw new EventHasNoFixturesException { Event = Event };

            var fixtures = Event.Markets?
                .Where(market => market.PeriodNumber == periodNumber)
                .Join(Event.Fixtures,
                    market => market.FixtureId,
                    fixture => fixture.Id,
                    (market, fixture) => fixture)
                .Where(fixture => IsFixtureAProp(fixture))
                .Where(fixture => fixture.Status == Enums.FixtureStatus.On)
                .Where(fixture => !fixture.ContainsGroups(excludePropGroups))
                .Select(fixture => fixture)
                .Distinct();

            var query = fixtures?.Select(fixture => {
                if (fixture.Markets == null || fixture.Markets.Count == 0)
                    fixture.Markets = GetMarketsForFixture(fixture.Id);
            
                fixture.Event ??= Event;
                    
                return fixture;
            }).DistinctBy(f => f.Id).OrderBy(f => f.Name);
            
            return query?.ToList() ?? [];
        }

        /// <summary>
        /// Same filter as GetFixturesForPeriod, but it loads and changes nothing, and it returns
        /// false instead of throwing when there are no fixtures or no markets.
        /// </summary>
        public bool PeriodHaveFixtures(ushort periodNumber)
        {
            if (Event.Fixtures == null || Event.Fixtures.Count == 0)
                return false;

            var fixturesQuery = Event.Markets?
                .Where(market => market.PeriodNumber == periodNumber && market.Odds?.Count > 0 && market.Status == Enums.Status.Online)
                .Join(Event.Fixtures,
                    m => m.FixtureId,
                    f => f.Id,
                    (m, f) => f)
                .Where(fixture => !IsFixtureAProp(fixture))
                .Where(fixture => fixture.Status == Enums.FixtureStatus.On)
                .Select(fixture => fixture);


            return fixturesQuery?.Any() == true;
        }

        /// <summary>
        /// Requires online markets with odds in the period, which GetPropsForPeriod does not, so
        /// the two can disagree for a prop whose markets there are all offline.
        /// </summary>
        public bool PeriodHaveProps(ushort periodNumber, params string[] excludePropGroups)
        {
            if (Event.Fixtures == null || Event.Fixtures.Count == 0 || Event.Markets == null || Event.Markets.Count == 0)
                return false;

            var fixturesQuery = Event.Markets
                .Where(market => market.PeriodNumber == periodNumber && market.Odds?.Count > 0 && market.Status == Enums.Status.Online)
                .Join(Event.Fixtures,
                    market => market.FixtureId,
                    fixture => fixture.Id,
                    (market, fixture) => fixture)
                .Where(fixture => IsFixtureAProp(fixture))
                .Where(fixture => fixture.Status == Enums.FixtureStatus.On)
                .Where(fixture => !fixture.ContainsGroups(excludePropGroups))
                .Select(fixture => fixture);

            return fixturesQuery.ToList().Count > 0;
        }

        /// <summary>
        /// Falls back to the first fixture whatever its IsMain or status. Load failures become
        /// null. Example: fixtures exist but Event.Markets is empty, so GetMarketsForFixture throws
        /// EventHasNoMarketsException and the caller gets null. A fallback fixture that is not On
        /// fails the lookup with FixtureNotFoundException, which also gives null. A fixture whose
        /// Markets is already filled is returned without that check.
        /// </summary>
        public Fixture? GetMainFixture()
        {
            if (Event == null)
                return null;

            if (Event.Fixtures == null || Event.Fixtures.Count == 0)
                throw new EventHasNoFixturesException { Event = Event };

            var fixture = Event.Fixtures.FirstOrDefault(fixture => fixture.IsMain && fixture.Status == Enums.FixtureStatus.On)
                ?? Event.Fixtures.First();
            try
            {
                if (fixture.Markets == null || fixture.Markets.Count == 0)
                    fixture.Markets = GetMarketsForFixture(fixture.Id);

                fixture.Event ??= Event;
            }
            catch (EventHasNoFixturesException)
            {
                return null;
            }
            catch (EventHasNoMarketsException)
            {
                return null;
            }
            catch (FixtureNotFoundException)
            {
                return null;
            }
            catch (MarketNotFoundForFixtureException)
            {
                return null;
            }
            return fixture;
        }


        /// <summary>
        /// A wrong id, or a fixture that is not On, throws FixtureNotFoundException. A failure
        /// while loading markets returns null instead.
        /// </summary>
        public Fixture? GetFixture(ulong fixtureId)
        {
            if (Event.Fixtures == null || Event.Fixtures.Count == 0)
                throw new EventHasNoFixturesException { Event = Event };

            var fixture = Event.Fixtures.FirstOrDefault(fixture => fixture.Id == fixtureId && fixture.Status == Enums.FixtureStatus.On)
                ?? throw new FixtureNotFoundException();

            // Assigned unconditionally, so any earlier Event link on the fixture is replaced.
            fixture.Event = Event;
            try
            {
                if (fixture.Markets == null || fixture.Markets.Count == 0)
                    fixture.Markets = GetMarketsForFixture(fixture.Id);

                fixture.Event ??= Event;
            }
            catch (EventHasNoFixturesException)
            {
                return null;
            }
            catch (EventHasNoMarketsException)
            {
                return null;
            }
            catch (FixtureNotFoundException)
            {
                return null;
            }
            catch (MarketNotFoundForFixtureException)
            {
                return null;
            }
            return fixture;
        }

        /// <summary>
        /// Counts props that have at least one online market with odds. With no groups given, any
        /// such prop gives true. Otherwise at least one must satisfy ContainsGroups for propGroups.
        /// </summary>
        public bool HaveProps(params string[] propGroups)
        {
            if (Event.Fixtures == null || Event.Fixtures.Count == 0 )
                return false;

            var fixtures = Event.Fixtures
                .Where(IsFixtureAProp)
                .Where(FixtureHavePopulatedMarkets)
                .ToList();

            return propGroups.Length > 0? 
                fixtures.Any(fixture => fixture.ContainsGroups(propGroups)) : fixtures.Count != 0;
        }

        /// <summary>
        /// Only props with online markets with odds in period number 0 are returned. Unlike the
        /// per-period queries there is no DistinctBy on Id, only Distinct.
        /// </summary>
        public List<Fixture> GetPropsFixtures()
        {
            if (Event.Fixtures == null || Event.Fixtures.Count == 0)
                throw new EventHasNoFixturesException { Event = Event };

            var fixtures = Event.Markets?
                .Where(market => market.PeriodNumber == 0 && market.Status == Enums.Status.Online &&  market.Odds?.Count > 0)
                .Join(Event.Fixtures,
                    m => m.FixtureId,
                    f => f.Id,
                    (m, f) => f)
                .Where(fixture => IsFixtureAProp(fixture))
                .Where(fixture => fixture.Status == Enums.FixtureStatus.On)
                .Select(fixture => fixture);
            
            var query = fixtures?.Distinct().Select(fixture =>
                {
                    if (fixture.Markets == null || fixture.Markets.Count == 0)
                        fixture.Markets = GetMarketsForFixture(fixture.Id);

                    fixture.Event ??= Event;

                    return fixture;
                }).OrderBy(f => f.Name);

            return query?.ToList() ?? [];
        }

        public List<Fixture> GetPropsFixturesOfGroups(params string[] propGroups)
        {
            if (Event.Fixtures == null || Event.Fixtures.Count == 0)
                throw new EventHasNoFixturesException { Event = Event };

            // Starts from fixtures instead of markets, so props are chosen before any odds check.
            // The later Markets count filter then drops those left with no markets after loading.
            var fixtures = Event.Fixtures
                .Where(fixture => IsFixtureAProp(fixture) && fixture.Status == Enums.FixtureStatus.On)
                .Where(fixture => fixture.ContainsGroups(propGroups))
                .Select(fixture => fixture);


            // If Event.Markets is null or empty, loading a fixture with empty Markets throws
            // EventHasNoMarketsException out of ToList.
            var query = from fixture in fixtures?.Distinct().Select(fixture =>
                {
                    if (fixture.Markets == null || fixture.Markets.Count == 0)
                        fixture.Markets = GetMarketsForFixture(fixture.Id);

                    fixture.Event ??= Event;

                    return fixture;
                }).Where(f => f.Markets?.Count > 0)
                        .OrderBy(f => f.Name)
                        select fixture;

            return query?.ToList() ?? [];
        }

        public List<Fixture> GetPropsFixturesForPeriodOfGroups(ushort periodNumber, string[] includedPropGroups, string[] excludedPropGroups)
        {  
            if (Event.Fixtures == null || Event.Fixtures.Count == 0)
                throw new EventHasNoFixturesException { Event = Event };


            // A prop qualifies when it holds one of the included groups and none of the excluded.
            var fixtures = Event.Markets?
                .Where(market => market.PeriodNumber == periodNumber && market.Status == Enums.Status.Online && market.Odds?.Count > 0)
                .Join(Event.Fixtures,
                    market => market.FixtureId,
                    fixture => fixture.Id,
                    (market, fixture) => fixture)
                .Where(fixture => IsFixtureAProp(fixture) && fixture.Status == Enums.FixtureStatus.On)
                .Where(fixture => fixture.ContainsGroups(includedPropGroups))
                .Where(fixture => !fixture.ContainsGroups(excludedPropGroups))
                .Select(fixture => fixture)
                .ToList();

            // The join was already made into a list above, so Distinct runs over the materialized
            // repeats. Loaded markets again cover all periods, not only periodNumber.
            var query = fixtures?.Distinct().Select(fixture =>
                {
                    if (fixture.Markets == null || fixture.Markets.Count == 0)
                        fixture.Markets = GetMarketsForFixture(fixture.Id);

                    fixture.Event ??= Event;

                    return fixture;
                }).OrderBy(f => f.Name);

            return query?.ToList() ?? [];
        }
        /// <summary>
        /// Compares calendar dates after converting both the fixture date and the current UTC time
        /// with ConvertToTimeZone(timeZoneId). A fixture with a null Date is dropped, because a
        /// null date never equals today.
        /// </summary>
        public List<Fixture> GetTodayFixtures(int timeZoneId = 0, bool onlyMainEvents = false)
        {
            if (Event.Fixtures == null || Event.Fixtures.Count == 0)
                throw new EventHasNoFixturesException { Event = Event };

            var todayFixturesQuery = Event.Fixtures?
                .Where(fixture => fixture.Date?.ConvertToTimeZone(timeZoneId).Date == DateTime.UtcNow.ConvertToTimeZone(timeZoneId).Date)
                .Where(fixture => onlyMainEvents ? fixture.IsMain : true)
                .Where(fixture => fixture.Status == Enums.FixtureStatus.On);

            return GetFixtures(todayFixturesQuery) ?? [];
        }

        /// <summary>
        /// Shared tail of the date-based and live queries. It returns null only when the query
        /// itself is null, and each caller turns that into an empty list.
        /// </summary>
        private List<Fixture>? GetFixtures(IEnumerable<Fixture>? fixturesQuery)
        {
            // Only fixtures that are On survive this step; main-only is left to the caller's
            // filter. The result is ordered latest Date first.
            return fixturesQuery?.Distinct()
                            .Where(fixture => fixture.Status == Enums.FixtureStatus.On)
                            .Select(fixture =>
                            {
                                // Same lazy market load as the other queries; an exception from
                                // GetMarketsForFixture leaves this method when ToList runs.
                                if (fixture.Markets == null || fixture.Markets.Count == 0)
                                    fixture.Markets = GetMarketsForFixture(fixture.Id);

                                fixture.Event ??= Event;

                                return fixture;
                            })
                            .OrderByDescending(fixture => fixture.Date)
                            .ToList();
        }

        public List<Fixture> GetLiveFixtures()
        {
            if (Event.Fixtures == null || Event.Fixtures.Count == 0)
                throw new EventHasNoFixturesException { Event = Event };

            // Live fixtures are not filtered by status before this point. The shared step still
            // drops those that are not On.
            var liveFixturesQuery = Event.Fixtures?
                .Where(fixture => fixture.IsLive);

            return GetFixtures(liveFixturesQuery) ?? [];
        }

        /// <summary>
        /// Ignores fixture status, so a live fixture that is not On counts here although
        /// GetLiveFixtures drops it. HasLiveFixtures has the same body.
        /// </summary>
        public bool HaveLiveFixtures()
        {
            return Event.Fixtures?.Any(fixture => fixture.IsLive) == true;
        }

        public List<Fixture> GetUpcomingFixtures(bool onlyMainEvents = false)
        {
            if (Event.Fixtures == null || Event.Fixtures.Count == 0)
                throw new EventHasNoFixturesException { Event = Event };

            // Uses UTC calendar dates with no time zone conversion, and strictly later dates only.
            // A fixture at 23:00 UTC today is excluded; one at 00:30 UTC tomorrow is included.
            var upcomingFixturesQuery = Event.Fixtures?
                .Where(fixture => fixture.Date?.Date > DateTime.UtcNow.Date)
                .Where(fixture => onlyMainEvents ? fixture.IsMain : true)
                .Where(fixture => fixture.Status == Enums.FixtureStatus.On);


            return GetFixtures(upcomingFixturesQuery) ?? [];
        }

        public List<Fixture> GetNextHourFixtures(int timeZoneId = 0, bool onlyMainEvents = false)
        {
            if (Event.Fixtures == null || Event.Fixtures.Count == 0)
                throw new EventHasNoFixturesException { Event = Event };

            // Current UTC time, converted to the requested zone, plus one hour, as the only bound.
            var nextHourDate = DateTime.Now.ToUniversalTime().ConvertToTimeZone(timeZoneId).AddHours(1);
            // There is no lower bound, so fixtures that already started are still returned while
            // they are On. Example: now 14:00 gives a bound of 15:00, and a 09:00 fixture matches.
            // A null Date never matches.
            var nextHourFixturesQuery = Event.Fixtures?
                .Where(fixture => fixture.Date?.ConvertToTimeZone(timeZoneId) <= nextHourDate)
                .Where(fixture => onlyMainEvents ? fixture.IsMain : true)
                .Where(fixture => fixture.Status == Enums.FixtureStatus.On);

            return GetFixtures(nextHourFixturesQuery) ?? [];
        }

        /// <summary>
        /// Returns an empty list when the event is not in its second half or has no second-half
        /// period number. Otherwise it delegates to GetFixturesForPeriod, which can throw when
        /// there are no fixtures.
        /// </summary>
        public List<Fixture> GetSecondHalfFixtures()
        {
            if (!IsSecondHalf())
                return [];

            var periodNumber = Event.GetSecondHalfPeriodNumber();

            if (periodNumber.HasValue)
                return GetFixturesForPeriod(periodNumber.Value);

            return [];
        }

        /// <summary>
        /// Events that are not MatchUp are always future. A MatchUp is future only while it has no
        /// main, On, Regular fixture.
        /// </summary>
        public bool IsFuture()
        {
            if (Event.Type == Enums.CompetitionType.MatchUp)
            {
                var mainFixture = Event.Fixtures?
                    .FirstOrDefault(fixture => fixture.IsMain && fixture.Status == Enums.FixtureStatus.On && fixture.Type == Enums.FixtureType.Regular && !IsFixtureAProp(fixture));

                return mainFixture == null;
            }

            return true;
        }

        public List<Period> GetPopulatedPeriods()
        {
            // Lazy, so each GetMarketsForFixture call runs inside the loop. Fixtures that are not
            // On, and all fixtures of an event without markets, are skipped; every other fixture's
            // Markets is overwritten as a side effect.
            var marketsPerFixture = Event.Fixtures?
                .Where(fixture => fixture.Status == Enums.FixtureStatus.On && Event.Markets?.Count > 0)
                .Select(fixture => GetMarketsForFixture(fixture.Id));
            
            List<Period> periods = [];
            if(marketsPerFixture is null)
                return [];
            
            // Each iteration loads and stores one fixture's markets. Fixtures were filtered to On,
            // and markets are known to exist, so the lookups inside do not fail here.
            foreach (var markets in marketsPerFixture)
            {
                if (markets is null)
                    continue;

                foreach (var market in markets)
                {
                    if (market is null || market.Period is null)
                        continue;

                    periods.Add(market.Period);
                } 
            }
            List<Period> orderedPeriods = [];

            // Distinct removes repeated periods under Period equality, then ordering is by Number.
            // Example: fixture A has markets in periods 0 and 1 and fixture B in period 1, all
            // linked to the same Period objects from Event.Periods; the result is [0, 1].
            orderedPeriods.AddRange(periods.Distinct().OrderBy(period => period.Number));
            return orderedPeriods;
        }

        /// <summary>
        /// Scans every market's odds in order and returns the first one equal to referenceOdd by
        /// Odd.Equals. The out value is the instance stored in the event, not the reference passed
        /// in.
        /// </summary>
        public bool TryGetOdd(Odd referenceOdd, out Odd? odd)
        {
            if (Event.Markets == null)
            {
                odd = null;
                return false;
            }

            foreach (var market in Event.Markets)
            {
                var existing = market.Odds?.FirstOrDefault(referenceOdd.Equals);
                if (existing != null)
                {
                    odd = existing;
                    return true;
                }
            }

            odd = null;
            return false;
        }

        /// <summary>
        /// False when RelatedIds is null or empty.
        /// </summary>
        public bool HasRelatedEvents() => Event.RelatedIds?.Length > 0;

        public uint[] GetRelatedIds() => Event.RelatedIds ?? [];

        public bool HasLiveFixtures()
        {
            return Event.Fixtures?.Any(fixture => fixture.IsLive) == true;
        }

        #region Private Methods
        /// <summary>
        /// Throws when the event has no fixtures or no markets, or when fixtureId names no On
        /// fixture. Otherwise it returns that fixture's online markets with odds across all
        /// periods, possibly an empty list, links them like GetMarkets does, and stores the list on
        /// the fixture.
        /// </summary>
        private List<Market> GetMarketsForFixture(ulong fixtureId)
        {
            if (Event.Fixtures == null || Event.Fixtures.Count == 0)
                throw new EventHasNoFixturesException { Event = Event };

            if (Event.Markets == null || Event.Markets.Count == 0)
                throw new EventHasNoMarketsException { Event = Event };

            var fixture = Event.Fixtures.FirstOrDefault(fixture => fixture.Id == fixtureId && fixture.Status == Enums.FixtureStatus.On) ?? throw new FixtureNotFoundException { FixtureId = fixtureId };

            var markets = Event.Markets.Where(market => market.FixtureId == fixtureId && market.Odds?.Count > 0 && market.Status == Enums.Status.Online).ToList() ?? throw new MarketNotFoundForFixtureException { Fixture = fixture };

            foreach (var market in markets)
            {
                market.Fixture ??= fixture;
                market.Period ??= Event.Periods?.FirstOrDefault(period => period.Number == market.PeriodNumber);

                if (market.Odds != null)
                    foreach (var odd in market.Odds)
                    {
                        odd.MarketId ??= market.Id;
                        odd.Market ??= market;
                        odd.Contestant ??= fixture.Contestants?.FirstOrDefault(c => c.Id == odd.ContestantId);
                    }
            }
            // Storing here means the callers' own assignment of the return value writes the same
            // list again.
            fixture.Markets = markets;
            return markets;
        }

        /// <summary>
        /// True when at least one online market with odds references this fixture's Id.
        /// </summary>
        private bool FixtureHavePopulatedMarkets(Fixture fixture)
        {
            if (Event.Fixtures == null || Event.Fixtures.Count == 0)
                return false;

            if (Event.Markets == null || Event.Markets.Count == 0)
                return false;

            var populatedMarketsCount = Event.Markets.Count(market => market.FixtureId == fixture.Id && market.Odds?.Count > 0 && market.Status == Enums.Status.Online);

            return populatedMarketsCount > 0;
        }

        /// <summary>
        /// A prop is any non-Regular fixture of a MatchUp event. In other event types no fixture is
        /// a prop, so prop queries come back empty and regular queries accept every fixture type.
        /// </summary>
        private bool IsFixtureAProp(Fixture fixture)
        {
            return Event.Type == Enums.CompetitionType.MatchUp && fixture.Type != Enums.FixtureType.Regular;
        }

        
        #endregion
    }
}
