/*
 * Puts one market and its event, league, sport and fixture context into a single flat object, so
 * filter rules can be written as Dynamic LINQ strings against it. AddOrGetWhere compiles such a
 * string into a delegate once and keeps it in a static cache keyed by the exact text. The IsThis…
 * and Is… helpers are the calls those strings can make. Callers fill the three odd-index lists,
 * and GetValidOddIndex subtracts two of them from the indexes found in Odds. IsLive, IsMain and
 * IsGrandSalami read Fixture without a null check, so Fixture must be set before they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using CALDAFEN.PRIVETIX.Engine.Helpers;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Components;

/// <summary>
/// Marks the type for Dynamic LINQ's custom type provider, so parsed expression strings can use it.
/// </summary>
[DynamicLinqType]
public class FlattenedMarket
{
    /// <summary>
    /// Provider keys that IsDonBestProvider tests ProviderKey against.
    /// </summary>
    public static readonly int[] DonBestProvidersKey = { 5050, 5023, 5031, 5108, 5008 };

    /// <summary>
    /// Compiled predicates keyed by their text; two strings that differ only in spacing are parsed
    /// and stored separately.
    /// </summary>
    private static readonly SortedDictionary<string, Func<FlattenedMarket, bool>>
        _where = new();
    public List<ushort> OddsIndexUsesSpecialPrices { get; set; } = new();
    /// <summary>
    /// GetValidOddIndex removes these indexes on every market type except team totals.
    /// </summary>
    public List<ushort> OddsIndexExcludes { get; set; } = new();
    /// <summary>
    /// GetValidOddIndex removes these indexes on every market type.
    /// </summary>
    public List<ushort> OddsIndexExcludeByMoveLines { get; set; } = new();

    /// <summary>
    /// Returns the cached delegate for predicate, or parses it as a lambda over FlattenedMarket,
    /// compiles it and stores it; a string that fails to parse throws before anything is stored.
    /// </summary>
    public static Func<FlattenedMarket, bool> AddOrGetWhere(string predicate)
    {
        if (_where.ContainsKey(predicate))
        {
            return _where[predicate];
        }

        Func<FlattenedMarket, bool> filter = DynamicExpressionParser.ParseLambda<FlattenedMarket, bool>(new ParsingConfig(), true, predicate).Compile();

        return _where[predicate] = filter;
    }

    public uint EventId { get; set; }

    public ulong Id { get; set; }

    public uint LeagueId { get; set; }

    public string Name { get; set; }

    public ushort SportId { get; set; }

    public string LeagueName { get; set; }

    public string SportName { get; set; }
    public ulong FixtureId { get; set; }
    public Fixture Fixture { get; set; }
    public ushort ProviderKey { get; set; }
    public ushort? PeriodNumber { get; set; }
    public PeriodType PeriodType { get; set; }
    public MarketType MarketType { get; set; }
    public MarketStatus Status { get; set; }
    public DateTime? Cutoff { get; set; }
    public ICollection<Odd> Odds { get; set; }

    public bool ExcludebyHideLeague { get; set; }
    public bool IsMajorAmericanSport { get; set; }
    public bool Exclude { get; set; }

    public bool IsThisPeriodType(params PeriodType[] periodsType) => periodsType.Contains(PeriodType);
    public bool IsThisMarketType(params MarketType[] marketsType) => marketsType.Contains(MarketType);
    public bool IsThisSportId(params uint[] sportIds) => sportIds.Contains(SportId);
    public bool IsThisSportDesc(params string[] descs) => descs.Contains(SportName);
    public bool IsThisEventName(params string[] names) => names.Contains(Name);
    public bool IsThisLeagueId(params uint[] leagueIds) => leagueIds.Contains(LeagueId);
    public bool IsThisLeagueDesc(params string[] descs) => descs.Contains(LeagueName);
    public bool IsThisProviderKey(params uint[] providers) => providers.Contains(ProviderKey);
    public bool IsDonBestProvider() => DonBestProvidersKey.Contains(ProviderKey);
    /// <summary>
    /// Counts both team-total types as totals, along with OverUnder.
    /// </summary>
    public bool IsTotal() => new[] { MarketType.OverUnder, MarketType.HomeTeamTotal, MarketType.AwayTeamTotal }.Contains(MarketType);
    public bool IsTeamTotal() => MarketType is (MarketType.AwayTeamTotal or MarketType.HomeTeamTotal);
    public bool IsLive() => Fixture.IsLive;
    public bool IsMain() => Fixture.IsMain;
    /// <summary>
    /// True for quarter periods, live fixtures, team totals, or one of the four listed league ids;
    /// IsLive, and with it Fixture, is read only when the period is not a quarter.
    /// </summary>
    public bool UsesPinnacleLine() => IsQuarter() || IsLive() || IsTeamTotal() || new uint[] { 200920, 192466, 885, 200665 }.Contains(LeagueId);
    public bool IsFullTime() => new[] { PeriodType.Match, PeriodType.Game, PeriodType.Fight, PeriodType.Race, PeriodType.Election, PeriodType.Matchups, PeriodType.Draw }.Contains(PeriodType);
    public bool IsHalf() => new[] { PeriodType.FirstHalf, PeriodType.SecondHalf }.Contains(PeriodType);
    public bool IsQuarter() => new[] { PeriodType.FirstQuarter, PeriodType.SecondQuarter, PeriodType.ThirdQuarter, PeriodType.FourthQuarter }.Contains(PeriodType);
    /// <summary>
    /// Also true for WNBA leagues, because it ORs in IsWnba.
    /// </summary>
    public bool IsNba() => Utils.IsThisLeagueDescription("NBA", LeagueId) || IsWnba();
    public bool IsNfl() => Utils.IsThisLeagueDescription("NFL", LeagueId);
    public bool IsNhl() => Utils.IsThisLeagueDescription("NHL", LeagueId);
    public bool IsCfb() => Utils.IsThisLeagueDescription("CFB", LeagueId);
    public bool IsCbb() => Utils.IsThisLeagueDescription("CBB", LeagueId);
    public bool IsMlb() => Utils.IsThisLeagueDescription("MLB", LeagueId);
    public bool IsWnba() => Utils.IsThisLeagueDescription("WNBA", LeagueId);

    /// <summary>
    /// True only for NHL or MLB leagues whose fixture has an away contestant with a name such as
    /// OVER RUNS and a home contestant with a name such as UNDER RUNS, compared in upper case. An
    /// MLB fixture with away "Over Runs" and home "Under Runs" qualifies; the same names in an NBA
    /// league do not.
    /// </summary>
    public bool IsGrandSalami()
    {
        bool isGrandSalami = false;

        var awayRange = new[] { "AWAY GOALS", "OVER GOALS", "AWAY RUNS", "OVER RUNS" };
        var homeRange = new[] { "HOME GOALS", "UNDER GOALS", "HOME RUNS", "UNDER RUNS" };

        // SingleOrDefault throws InvalidOperationException if two contestants on one side match,
        // and these lookups run before the league check.
        Contestant? contestantAway = Fixture.Contestants.SingleOrDefault(m => awayRange.Contains(m.Name.ToUpper()) && m.Side == ContestantSide.Away);
        Contestant? contestantHome = Fixture.Contestants.SingleOrDefault(m => homeRange.Contains(m.Name.ToUpper()) && m.Side == ContestantSide.Home);

        if (IsNhl() || IsMlb())
        {
            if (contestantAway is not null && contestantHome is not null)
            {
                isGrandSalami = true;
            }
        }

        return isGrandSalami;
    }

    /// <summary>
    /// The null-conditional access makes a missing Fixture return false rather than throw.
    /// </summary>
    public bool IsProposition() => Fixture?.Type == FixtureType.OverUnder || Fixture?.Type == FixtureType.Spread;
    /// <summary>
    /// Keeps odds with a non-zero Index for OnlyAlt, with Index zero for ExceptAlt, or all of them
    /// for All. It then removes OddsIndexExcludes (skipped for team totals) and
    /// OddsIndexExcludeByMoveLines and drops duplicates. For example, indexes 0,1,2,2 with OnlyAlt
    /// and OddsIndexExcludes {1} give {2} on a spread but {1,2} on a team total.
    /// </summary>
    public IEnumerable<ushort> GetValidOddIndex(IsAltFilterType altFilter) =>
        Odds.Where(o => (o.Index != 0 && altFilter == IsAltFilterType.OnlyAlt) || (o.Index is 0 && altFilter == IsAltFilterType.ExceptAlt) || altFilter == IsAltFilterType.All)
                .Select(x => x.Index)
                .Except(IsTeamTotal() ? new List<ushort>() : OddsIndexExcludes)
                .Except(OddsIndexExcludeByMoveLines)
                .Distinct().ToList();
}
