/*
 * Keeps a client-side Event in step with incoming Event updates, and offers small queries over
 * events, fixtures and odds. Merge copies the event's scalar fields and then merges its child
 * collections in place: fixtures, periods, settlements, live data and finally markets. Each
 * collection is matched by its own key, so existing objects keep their identity. After the merge
 * it rebuilds the back-references Fixture.Event, Market.Fixture, Market.Period, Odd.Market and
 * Odd.Contestant, which IsOddLocked and the fixture helpers rely on. DeepClone and CloneMerge
 * produce a merged copy without touching the original.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Extensions;

public static class EventExtensions
{
    /// <summary>
    /// Maps a SportId to the period Number that counts as its second half for IsSecondHalf and
    /// GetSecondHalfPeriodNumber. Every entry maps to 2, and a sport that is not listed yields null
    /// from the lookups.
    /// </summary>
    private static readonly Dictionary<ushort, ushort> _secondHalfPeriods = new()
    {
        { 39, 2 },
        { 29, 2 },
        { 3, 2 },
        { 15, 2 },
        { 4, 2 },
        { 16, 2 },
        { 2, 2 },
        { 13, 2 },
        { 18, 2 },
        { 26, 2 },
        { 27, 2 }
    };

    /// <summary>
    /// Merges in place into the manager's current Event, so Merge throws ArgumentException when the
    /// ids differ.
    /// </summary>
    public static void MergeWithEvent(this IEventManager eventManager, Event @event)
    {
        eventManager.Event.Merge(@event);
    }

    /// <summary>
    /// Copies the object by a JSON round trip, so only what System.Text.Json serializes is copied.
    /// ReferenceHandler.Preserve lets cycles such as Fixture.Event and Odd.Market serialize without
    /// throwing, and objects shared inside the graph stay shared in the copy. A null original gives
    /// back null despite the "!".
    /// </summary>
    public static T DeepClone<T>(this T original)
    {
        var options = new JsonSerializerOptions
        {
            ReferenceHandler = ReferenceHandler.Preserve,
            WriteIndented = false,
            PropertyNameCaseInsensitive = true,
        };

        var json = JsonSerializer.Serialize(original, options);
        return JsonSerializer.Deserialize<T>(json, options)!;
    }

    /// <summary>
    /// Sets PriceVariation and LineVariation on each odd of baseEvent by comparing it with the odd
    /// in sourceEvent that has the same market Id and an equal Odd. An odd with no counterpart gets
    /// 0 for both.
    /// </summary>
    public static void UpdateOddsVariation(this Event baseEvent, Event sourceEvent, IOddVariationCalculator oddVariationCalculator)
    {
        if (baseEvent.Markets is not { Count: > 0 })
            return;

        foreach (var baseMarket in baseEvent.Markets)
        {
            if (baseMarket.Odds is not { Count: > 0 })
                continue;

            var currentMarket = sourceEvent.Markets?.FirstOrDefault(m => m.Id == baseMarket.Id);
            if (currentMarket == null || currentMarket.Odds is not { Count: > 0 })
            {
                baseMarket.Odds = baseMarket.Odds.Select(odd => odd with { PriceVariation = 0, LineVariation = 0 }).ToList();
                continue;
            }

            foreach (var baseOdd in baseMarket.Odds)
            {
                var currentOdd = currentMarket.Odds!.FirstOrDefault(odd => odd.Equals(baseOdd));
                if (currentOdd == null)
                {
                    baseOdd.LineVariation = 0;
                    baseOdd.PriceVariation = 0;
                    continue;
                }

                var (priceVariation, lineVariation) = oddVariationCalculator.CalculateVariation(baseOdd, currentOdd);

                baseOdd.PriceVariation = priceVariation;
                baseOdd.LineVariation = lineVariation;
            }
        }
    }

    /// <summary>
    /// Leaves subject unchanged and returns a merged deep copy. The copy's child objects are not
    /// shared with subject, although collections adopted from data may be.
    /// </summary>
    public static Event CloneMerge(this Event subject, Event data)
    {
        var clone = subject.DeepClone();
        clone.Merge(data);
        return clone;
    }

    /// <summary>
    /// Throws ArgumentException on null data or on a different Id. Scalars are overwritten
    /// unconditionally, while Sport and League are kept when data has none.
    /// </summary>
    public static void Merge(this Event subject, Event data)
    {
        if (data == null || data.Id != subject.Id) throw new ArgumentException("Data has to contain the same event id.", nameof(data));

        subject.Created = data.Created;
        subject.Description = data.Description;
        subject.Name = data.Name;
        subject.Status = data.Status;
        subject.State = data.State;
        subject.Type = data.Type;
        subject.IsAdded = data.IsAdded;
        subject.LeagueId = data.LeagueId;
        subject.SportId = data.SportId;
        subject.Sport = data.Sport ?? subject.Sport;
        subject.IsLive = data.IsLive;
        subject.RelatedIds = data.RelatedIds;

        if (data.League != null) subject.League = data.League;

        // Fixtures and periods must merge before markets, because MergeMarkets resolves
        // Market.Fixture, Market.Period and Odd.Contestant from the already merged lists.
        MergeFixtures(subject, data);
        MergePeriods(subject, data);
        MergeSettlements(subject, data);
        MergeLiveData(subject, data);
        MergeMarkets(subject, data); //should be last

        if (subject.Fixtures is not { Count: > 0 }) return;

        foreach (var fixture in subject.Fixtures)
        {
            // Rebuilds each fixture's market list from the merged markets. With null Markets, each
            // fixture's Markets becomes null.
            fixture.Markets = subject.Markets?.Where(market => market.FixtureId == fixture.Id).ToList();
        }
    }

    private static void MergeMarkets(Event subject, Event data)
    {
        // A null list adopts data's list object itself rather than a copy, so later merges mutate
        // data's list too; the same holds in the sibling Merge helpers.
        if (subject.Markets == null)
            subject.Markets = data.Markets;
        else
            subject.Markets.Merge(data.Markets);

        if (subject.Markets is not { Count: > 0 }) return;

        foreach (var market in subject.Markets)
        {
            Fixture? fixture = null;
            // With no fixtures, Market.Fixture is left as it was rather than cleared. fixture then
            // stays null, so odd contestants are not relinked.
            if (subject.Fixtures != null)
            {
                fixture = subject.Fixtures.FirstOrDefault(fixture => fixture.Id == market.FixtureId);
                market.Fixture = fixture;
            }

            if (subject.Periods != null)
            {
                market.Period = subject.Periods.FirstOrDefault(period => period.Number == market.PeriodNumber);
            }

            if (market.Odds != null)
            {
                foreach (var odd in market.Odds)
                {
                    if (fixture != null)
                    {
                        // A contestant that is not found in the fixture sets Odd.Contestant to
                        // null.
                        var contestant = fixture.Contestants?.FirstOrDefault(contestant => contestant.Id == odd.ContestantId);
                        odd.Contestant = contestant;
                    }

                    odd.MarketId = market.Id;
                    odd.Market = market;
                }
            }
        }
    }

    private static void MergeLiveData(Event subject, Event data)
    {
        if (subject.LiveData == null)
            subject.LiveData = data.LiveData;
        else
            subject.LiveData.Merge(data.LiveData);
    }

    private static void MergeSettlements(Event subject, Event data)
    {
        if (subject.Settlements == null)
            subject.Settlements = data.Settlements;
        else
            subject.Settlements.Merge(data.Settlements);
    }

    private static void MergePeriods(Event subject, Event data)
    {
        if (subject.Periods == null)
            subject.Periods = data.Periods;
        else
            subject.Periods.Merge(data.Periods);
    }

    private static void MergeFixtures(Event subject, Event data)
    {
        if (subject.Fixtures == null)
            subject.Fixtures = data.Fixtures;
        else
            subject.Fixtures.Merge(data.Fixtures);

        // Sets the back-reference that IsOddLocked, IsPropFixture and
        // GetSecondHalfPeriodNumber(Fixture) follow from a fixture to its event.
        foreach (var fixture in subject.Fixtures ?? [])
        {
            fixture.Event = subject;
        }
    }

    /// <summary>
    /// Markets are matched by Id, and unknown ones are appended. Markets missing from the message
    /// are kept.
    /// </summary>
    private static void Merge(this List<Market> source, List<Market>? msgMarkets)
    {
        if (msgMarkets == null) return;

        foreach (var receivedMarket in msgMarkets)
        {
            var market = source.FirstOrDefault(m => m.Id == receivedMarket.Id);
            if (market == null)
            {
                market = new Market();
                source.Add(market);
            }

            market.Id = receivedMarket.Id;
            market.FixtureId = receivedMarket.FixtureId;
            market.ProviderKey = receivedMarket.ProviderKey;
            market.PeriodNumber = receivedMarket.PeriodNumber;
            market.Type = receivedMarket.Type;
            market.Cutoff = receivedMarket.Cutoff;

            // An empty, non-null odds list with an unchanged status clears the odds. When the
            // status has changed, for example Open to Suspended with an empty list, the odds merge
            // gets nothing to add and the existing odds stay.
            if (market.Status == receivedMarket.Status)
            {
                if (receivedMarket.Odds?.Count == 0)
                {
                    market.Odds?.Clear();
                    continue;
                }
            }

            market.Status = receivedMarket.Status;

            if (market.Odds == null)
                market.Odds = receivedMarket.Odds;
            else
                market.Odds.Merge(receivedMarket.Odds);
        }
    }

    /// <summary>
    /// Odds are matched on Index, ContestantId and Side. A non-empty message replaces the whole
    /// list with the message's odds in message order, dropping the rest. For example, source [A,B]
    /// and message [B',C] gives [B updated, C new]. An empty message leaves source untouched.
    /// </summary>
    private static void Merge(this List<Odd> source, List<Odd>? msgOdds)
    {
        if (msgOdds == null) return;
        var mergedOdds = new List<Odd>();

        foreach (var msgOdd in msgOdds)
        {
            var odd = source.FirstOrDefault(sourceOdd => sourceOdd.Index == msgOdd.Index
                && sourceOdd.ContestantId == msgOdd.ContestantId
                && sourceOdd.Side == msgOdd.Side);

            if (odd == null)
            {
                odd = new Odd();
                source.Add(odd);
            }

            // Variation is reset on every merge, so it holds only until UpdateOddsVariation runs
            // again.
            odd.PriceVariation = 0;
            odd.LineVariation = 0;

            odd.Index = msgOdd.Index;
            odd.ContestantId = msgOdd.ContestantId;
            odd.Side = msgOdd.Side;
            odd.Line = msgOdd.Line;
            odd.Price = msgOdd.Price;
            // An odd with neither price nor line is forced to Off whatever status it came with.
            odd.Status = msgOdd.Price != null || msgOdd.Line != null ? msgOdd.Status : OddStatus.Off;

            mergedOdds.Add(odd);
        }

        if (mergedOdds.Count > 0)
        {
            source.Clear();
            source.AddRange(mergedOdds);
        }
    }

    /// <summary>
    /// CurrentPeriod and Time are overwritten even when the message holds null for them.
    /// </summary>
    private static void Merge(this LiveData source, LiveData? msgLive)
    {
        if (msgLive == null) return;
        source.CurrentPeriod = msgLive.CurrentPeriod;
        source.Time = msgLive.Time;

        if (source.Statistics == null)
            source.Statistics = msgLive.Statistics;
        else
            source.Statistics.Merge(msgLive.Statistics);
    }

    private static void Merge(this List<LiveStatistic> source, List<LiveStatistic>? msgStatistics)
    {
        if (msgStatistics == null) return;

        foreach (var msgStatistic in msgStatistics)
        {
            // Statistics are keyed by the pair of Contestant and Type, and only Value changes on a
            // match.
            var statistic = source.FirstOrDefault(m => m.Contestant == msgStatistic.Contestant && m.Type == msgStatistic.Type);
            if (statistic == null)
            {
                statistic = new();
                source.Add(statistic);
            }

            statistic.Contestant = msgStatistic.Contestant;
            statistic.Type = msgStatistic.Type;
            statistic.Value = msgStatistic.Value;
        }
    }

    private static void Merge(this List<Settlement> source, List<Settlement>? msgSettlements)
    {
        if (msgSettlements == null) return;

        foreach (var msgSettlement in msgSettlements)
        {
            // Settlements are matched by Id, and their outcomes are merged by ContestantId.
            var settlement = source.FirstOrDefault(m => m.Id == msgSettlement.Id);
            if (settlement == null)
            {
                settlement = new();
                source.Add(settlement);
            }

            settlement.Id = msgSettlement.Id;
            settlement.FixtureId = msgSettlement.FixtureId;
            settlement.PeriodNumber = msgSettlement.PeriodNumber;
            settlement.Status = msgSettlement.Status;
            settlement.SettledAt = msgSettlement.SettledAt;

            if (settlement.Outcomes == null)
                settlement.Outcomes = msgSettlement.Outcomes;
            else
                settlement.Outcomes.Merge(msgSettlement.Outcomes);
        }
    }

    private static void Merge(this List<Outcome> source, List<Outcome>? msgOutcomes)
    {
        if (msgOutcomes == null) return;

        foreach (var msgOutcome in msgOutcomes)
        {
            var outcome = source.FirstOrDefault(m => m.ContestantId == msgOutcome.ContestantId);
            if (outcome == null)
            {
                outcome = new Outcome();
                source.Add(outcome);
            }

            outcome.ContestantId = msgOutcome.ContestantId;
            outcome.Score = msgOutcome.Score;
            outcome.Type = msgOutcome.Type;
        }
    }

    private static void Merge(this List<Period> source, List<Period>? msgPeriods)
    {
        if (msgPeriods == null) return;

        foreach (var msgPeriod in msgPeriods)
        {
            // Periods are keyed by Number, the same value that markets reference through
            // PeriodNumber.
            var period = source.FirstOrDefault(m => m.Number == msgPeriod.Number);
            if (period == null)
            {
                period = new Period();
                source.Add(period);
            }

            period.Number = msgPeriod.Number;
            period.Name = msgPeriod.Name;
            period.Status = msgPeriod.Status;
            period.Date = msgPeriod.Date;
        }
    }

    private static void Merge(this List<Fixture> source, List<Fixture>? data)
    {
        if (data == null) return;

        foreach (var msgFixture in data)
        {
            var fixture = source.FirstOrDefault(m => m.Id == msgFixture.Id);
            if (fixture == null)
            {
                fixture = new();
                source.Add(fixture);
            }

            fixture.Id = msgFixture.Id;
            fixture.Name = msgFixture.Name;
            fixture.IsLive = msgFixture.IsLive;
            fixture.IsMain = msgFixture.IsMain;
            fixture.Description = msgFixture.Description;
            // Groups is replaced wholesale, while Contestants is merged by Id.
            fixture.Groups = msgFixture.Groups;
            fixture.Type = msgFixture.Type;
            fixture.Date = msgFixture.Date;
            fixture.Status = msgFixture.Status;

            if (fixture.Contestants == null)
                fixture.Contestants = msgFixture.Contestants;
            else
                fixture.Contestants.Merge(msgFixture.Contestants);
        }
    }

    private static void Merge(this List<Contestant> source, List<Contestant>? data)
    {
        if (data == null) return;

        foreach (var msgContestant in data)
        {
            var contestant = source.FirstOrDefault(m => m.Id == msgContestant.Id);
            if (contestant == null)
            {
                contestant = new();
                source.Add(contestant);
            }

            contestant.Id = msgContestant.Id;
            contestant.Side = msgContestant.Side;
            contestant.Name = msgContestant.Name;
            contestant.RotNum = msgContestant.RotNum;
            contestant.Pitcher = msgContestant.Pitcher;
            contestant.Icon = msgContestant.Icon;
        }
    }

    /// <summary>
    /// Returns true only when Markets is non-null and every market has non-null Odds whose DSpId
    /// values are all non-empty. An empty market list returns true, and a market with null Odds
    /// makes the result false.
    /// </summary>
    public static bool EventHaveSportId(this Event @event)
    {
        return @event.Markets?.All(market => market.Odds?.All(odd => !String.IsNullOrEmpty(odd.DSpId)) == true) == true;
    }

    /// <summary>
    /// An odd counts as locked when it is null, its market is Offline, it is flagged Locked, it has
    /// neither line nor price, or it is a Handicap or Total odd without a line. It is also locked
    /// when its event has not started or has finished. marketType overrides the market's own Type
    /// for the line check.
    /// </summary>
    public static bool IsOddLocked(this Odd? odd, MarketType? marketType = null)
    {
        return odd == null
            || odd.Market?.Status is Status.Offline
            || (odd?.Locked == true)
            || (odd?.Line == null && odd?.Price == null)
            || (((marketType ?? odd?.Market?.Type) is MarketType.Handicap or MarketType.Total) && odd?.Line is null)
            || (odd?.Market?.Fixture?.Event?.State is LiveCompetitionState.NotStarted or LiveCompetitionState.Finished);
    }

    public static void MergeOdds(this Market market, Market? incomingMarket)
    {
        // Except removes the existing odds that equal an incoming one and also collapses
        // duplicates among the remaining ones. For example, [A,A,B] merged with [B'] where B
        // equals B' gives [A,B']. A null market.Odds becomes just the incoming odds.
        if (market is null || incomingMarket is null || incomingMarket.Odds is null) return;

        market.Odds = market.Odds?.Except(incomingMarket.Odds).ToList() ?? [];
        market.Odds.AddRange(incomingMarket.Odds);
    }

    /// <summary>
    /// Copies DGtId and DSpId onto the event's odds from the odd with the same market Id that
    /// compares equal. Odds without a match keep their values.
    /// </summary>
    public static void FillOddDetails(this Event? @event, List<Market>? markets)
    {
        if (@event is null || @event.Markets is not { Count: > 0 } || markets is not { Count: > 0 })
            return;

        foreach (var market in @event.Markets)
        {
            if (market.Odds is not { Count: > 0 })
                continue;

            var currentMarket = markets.FirstOrDefault(m => m.Id == market.Id);
            if (currentMarket is null || currentMarket.Odds is not { Count: > 0 })
                continue;

            foreach (var odd in market.Odds)
            {
                var currentOdd = currentMarket.Odds.FirstOrDefault(o => o.Equals(odd));
                if (currentOdd is null)
                    continue;

                odd.DGtId = currentOdd.DGtId;
                odd.DSpId = currentOdd.DSpId;
            }
        }
    }

    public static bool IsSecondHalf(this Event @event)
    {
        // True only for an event with exactly one period, a listed sport whose mapped Number
        // equals that period's Number, and a first fixture marked IsMain.
        return @event.Periods?.Count == 1 && _secondHalfPeriods.TryGetValue(@event.SportId, out var number) && @event.Periods.First().Number == number && @event.Fixtures?.FirstOrDefault()?.IsMain == true;
    }

    public static ushort? GetSecondHalfPeriodNumber(this Event @event) =>
    _secondHalfPeriods.TryGetValue(@event.SportId, out var number) ? number : null;

    /// <summary>
    /// A fixture without an Event looks up sport 0, which is not in the table, so the result is
    /// null.
    /// </summary>
    public static ushort? GetSecondHalfPeriodNumber(this Fixture fixture) =>
    _secondHalfPeriods.TryGetValue(fixture.Event?.SportId ?? 0, out var number) ? number : null;

    public static ushort? GetSecondHalfPeriodNumber(this ushort sportId) =>
    _secondHalfPeriods.TryGetValue(sportId, out var number) ? number : null;

    /// <summary>
    /// A fixture without an Event gives false.
    /// </summary>
    public static bool IsPropFixture(this Fixture fixture) => fixture.Event?.Type == CompetitionType.MatchUp && fixture.Type != FixtureType.Game;
}
