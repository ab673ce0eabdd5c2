/*
 * Wraps a single Event and answers queries on it: identity and state flags, its sport, league and
 * periods, fixture lists filtered by period, prop group, time window or live status, related event
 * ids, and markets.
 */
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;

public interface IEventManager
{
    public Event Event { get; set; }
    uint Id { get; }
    string Name { get; }
    bool Enabled { get; }
    bool IsLive { get; }
    Sport GetSport();
    League GetLeague();
    List<Period> GetPeriods();
    List<Period> GetPopulatedPeriods();

    Fixture GetMainFixture();
    Fixture GetFixture(ulong fixtureId);
    List<Fixture> GetFixturesForPeriod(ushort periodNumber);
    /// <summary>
    /// With the params array, callers can pass any number of group names; passing none gives an
    /// empty array, not null.
    /// </summary>
    bool HaveProps(params string[] propGroups);
    List<Fixture> GetPropsFixtures();
    List<Fixture> GetUpcomingFixtures(bool onlyMainEvents = false);
    bool IsFuture();
    /// <summary>
    /// Follows the Try pattern: the return value says whether an odd matching referenceOdd was
    /// found, and the out parameter carries that odd.
    /// </summary>
    bool TryGetOdd(Odd referenceOdd, out Odd odd);
    List<Fixture> GetTodayFixtures(int timeZoneId = 0, bool onlyMainEvents = false);
    bool HasRelatedEvents();
    uint[] GetRelatedIds();
    bool HasLiveFixtures();
    List<Fixture> GetNextHourFixtures(int timeZoneId = 0, bool onlyMainEvents = false);
    List<Fixture> GetSecondHalfFixtures();
    bool PeriodHaveFixtures(ushort periodNumber);
    bool PeriodHaveProps(ushort periodNumber, params string[] excludePropGroups);
    List<Fixture> GetPropsForPeriod(ushort periodNumber, params string[] excludePropGroups);
    /// <summary>
    /// Unlike the params methods, this one takes both group arrays as required arguments.
    /// </summary>
    List<Fixture> GetPropsFixturesForPeriodOfGroups(ushort periodNumber, string[] includedPropGroups, string[] excludedPropGroups);
    List<Fixture> GetPropsFixturesOfGroups(params string[] propGroups);
    bool IsSecondHalf();
    List<Fixture> GetLiveFixtures();
    bool HaveLiveFixtures();
    List<Market> GetMarkets(bool includeOffline = false);
}
