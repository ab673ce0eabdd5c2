/*
 * Read-only queries over a Fixture's Markets and Contestants that pick out odds and markets for
 * one period, for the player UI. Most queries filter Markets by PeriodNumber, and often by
 * MarketType, then collect or test their Odds. GetMainMarketOfType is the shared anchor: the first
 * online market of a type and period counts as "main", and the alternate-odd queries drop only its
 * Index 0 odd. Within each market, results are ordered by Odd.Index, and markets keep their order
 * in Markets. A missing Markets collection yields an empty list or false rather than null.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Extensions;

using System.Collections.Generic;
using System.Linq;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

public static class FixtureExtensions
{
    /// <summary>
    /// Returns null only when the contestant is absent; with no Markets it returns an empty list.
    /// For over/under markets, where odds carry no contestant, the first contestant (index 0) takes
    /// the Over side and every later contestant takes Under.
    /// </summary>
    public static List<Odd>? GetMainOddsForContestant(this Fixture fixture, ulong contestantId, ushort periodNumber)
    {
        List<Odd> odds = [];
        Contestant? contestant = fixture.Contestants?.FirstOrDefault(c => c.Id == contestantId);
        if (contestant is null)
        {
            return null;
        }

        var contestantIndex = fixture.Contestants?.IndexOf(contestant) ?? 0;
        IEnumerable<Market>? markets = fixture.Markets?.Where(market => market.PeriodNumber ==
                                                                       periodNumber);
        if (markets == null)
        {
            return odds;
        }

        foreach (Market market in markets)
        {
            if (market.Odds != null)
            {
                var foundOdds = market.Odds?.OrderBy(odd => odd.Index).Where(odd =>
                    odd.ContestantId == contestantId ||
                    (market.Type == MarketType.OverUnder && odd.Side == OddSide.Over && contestantIndex == 0) ||
                    (market.Type == MarketType.OverUnder && odd.Side == OddSide.Under && contestantIndex > 0));

                if (foundOdds != null)
                {
                    odds.AddRange(foundOdds);
                }
            }
        }

        return odds;
    }

    /// <summary>
    /// Collects every odd of every market in the period, whatever its type or status.
    /// </summary>
    public static List<Odd>? GetMainOddsForFixture(this Fixture fixture, ushort periodNumber)
    {
        List<Odd> odds = [];
        IEnumerable<Market>? markets = fixture.Markets?.Where(market => market.PeriodNumber ==
                                                                       periodNumber);
        if (markets == null)
        {
            return odds;
        }

        foreach (Market market in markets)
        {
            if (market.Odds != null)
            {
                odds.AddRange(market.Odds);
            }
        }

        return odds;
    }

    /// <summary>
    /// Returns an empty list, not null, when Markets is null; no contestant is involved in the
    /// filter.
    /// </summary>
    public static List<Market>? GetMarketsForContestant(this Fixture fixture, ushort periodNumber)
    {
        return (fixture.Markets?.Where(market => market.PeriodNumber ==
                                                   periodNumber)
                   .ToList()) ??
               [];
    }

    public static List<Market>? GetMarketsForContestant(this Fixture fixture, MarketType marketType,
        ushort periodNumber)
    {
        var markets = fixture.Markets?.Where(market => market.Type == marketType && market.PeriodNumber ==
            periodNumber).ToList();
        return markets ?? [];
    }

    /// <summary>
    /// Unlike GetMainOddsForContestant, this looks only at the main market and returns a single
    /// odd. Because odds are ordered by Index first, the lowest-indexed match wins.
    /// </summary>
    public static Odd? GetMainOddOfMarketTypeForContestant(this Fixture fixture, MarketType marketType,
        ushort periodNumber, ulong contestantId)
    {
        Contestant? contestant = fixture.Contestants?.FirstOrDefault(c => c.Id == contestantId);
        if (contestant is null)
        {
            return null;
        }

        var contestantIndex = fixture.Contestants?.IndexOf(contestant) ?? 0;
        Market? market = fixture.GetMainMarketOfType(marketType, periodNumber);
        if (market == null)
        {
            return null;
        }

        if (market.Odds == null)
        {
            return null;
        }

        // The non-over/under case requires Index 0, but the Over and Under branches carry no Index
        // check.
        return market.Odds?.OrderBy(odd => odd.Index).FirstOrDefault(odd =>
            (odd.Index == 0 && odd.ContestantId == contestantId) ||
            (marketType == MarketType.OverUnder && contestantIndex == 0 && odd.Side == OddSide.Over) ||
            (marketType == MarketType.OverUnder && contestantIndex > 0 && odd.Side == OddSide.Under));
    }


    /// <summary>
    /// Takes the first match in Markets order, so which market is "main" depends on that order.
    /// Offline markets are never main.
    /// </summary>
    public static Market? GetMainMarketOfType(this Fixture fixture, MarketType marketType, uint periodNumber)
    {
        return fixture.Markets?.FirstOrDefault(market =>
            market.Status == Status.Online &&
            market.Type == marketType && market.PeriodNumber == periodNumber);
    }

    /// <summary>
    /// True only for exactly two contestants when no market in the period has an odd with Side
    /// None.
    /// </summary>
    public static bool IsVsFixture(this Fixture fixture, ushort periodNumber)
    {
        if (fixture.Contestants?.Count == 2)
        {
            var isThreeWay = fixture?.Markets?.Any(market => market.PeriodNumber ==
                                                             periodNumber &&
                                                             (market.Odds?.Any(odd => odd.Side == OddSide.None) ??
                                                              false));
            return !(isThreeWay ?? false);
        }

        return false;
    }

    /// <summary>
    /// Depends only on the event's SportId; periodNumber is not read.
    /// </summary>
    public static bool IsThreeWay(this Fixture fixture, ushort periodNumber)
    {
        return fixture.Event?.SportId == 29;
    }

    /// <summary>
    /// True when the main market has any odd beyond Index 0, or when another online market of the
    /// same type and period has odds.
    /// </summary>
    public static bool HaveMarketAlternateOdds(this Fixture fixture, MarketType marketType, ushort periodNumber)
    {
        Market? mainMarket = fixture.GetMainMarketOfType(marketType, periodNumber);
        IEnumerable<Market>? markets = fixture.Markets?.Where(market =>
            market.Status == Status.Online &&
            market.Type == marketType && market.PeriodNumber == periodNumber && market.Odds?.Count > 0 &&
            market.Id != mainMarket?.Id);
        return (mainMarket?.Odds?.Any(odd => odd.Index > 0) ?? false) ||
               (markets?.Any(market => market.Odds?.Count > 0) ?? false);
    }

    /// <summary>
    /// False when no main market exists or its odds lack an Index 0 entry.
    /// </summary>
    public static bool HaveMarketsMainOdds(this Fixture fixture, MarketType marketType, ushort periodNumber)
    {
        Market? market = fixture.GetMainMarketOfType(marketType, periodNumber);

        return market?.Odds?.Any(odd => odd.Index == 0) ?? false;
    }

    public static bool HavePopulatedMarketsInPeriod(this Fixture fixture, ushort periodNumber)
    {
        int count = fixture.Markets?.Where(market =>
                        market.PeriodNumber == periodNumber &&
                        market.Status == Status.Online &&
                        market.Odds?.Count > 0)
                        .Count() ??
                    0;

        return count > 0;
    }

    public static List<Odd>? GetMarketAlternateOdds(this Fixture fixture, MarketType marketType, ushort periodNumber,
        ulong contestantId)
    {
        List<Odd> odds = [];
        // This filter ignores Status, unlike GetMainMarketOfType.
        List<Market>? markets = fixture.Markets?.Where(market =>
            market.Type == marketType && market.PeriodNumber == periodNumber).ToList();
        //hack for stackline disrespecting market name
        var stackedLine = new Stack<Market>(markets ?? []);
        // Pops from the end of the list back toward the start, removing markets whose ProviderKey
        // is not 5050 while more than one remains. For example, [A(5050), B, C] pops C, then B,
        // leaving [A]. For [B, C] with neither keyed 5050, popping C leaves [B], so a non-empty
        // list never ends empty.
        while (markets?.Count > 1 && stackedLine.Count > 0)
        {
            Market mark = stackedLine.Pop();
            if (mark.ProviderKey != 5050)
                markets?.Remove(mark);
        }

        if (markets == null)
        {
            return odds;
        }

        Market? mainMarket = fixture.GetMainMarketOfType(marketType, periodNumber);
        foreach (Market market in markets)
        {
            // From the main market only odds with Index > 0 are kept, since Index 0 is its main
            // odd. Odds from other markets are kept at every index.
            var foundOdds = market.Odds?.Where(odd => odd.ContestantId == contestantId &&
                                                      (odd.MarketId != mainMarket?.Id || odd.Index > 0)).OrderBy(odd => odd.Index);
            if (foundOdds != null)
            {
                odds.AddRange(foundOdds);
            }
        }

        return odds;
    }

    /// <summary>
    /// Unlike the alternate-odd overload below, this keeps main odds too, and it does not filter on
    /// Status.
    /// </summary>
    public static List<Odd>? GetMarketOdds(this Fixture fixture, MarketType marketType, ushort periodNumber, OddSide oddSide)
    {
        List<Odd> odds = [];
        IEnumerable<Market>? markets = fixture.Markets?.Where(market =>
            market.Type == marketType && market.PeriodNumber == periodNumber);
        if (markets == null)
        {
            return odds;
        }

        foreach (Market market in markets)
        {
            var foundOdds = market.Odds?.Where(odd => odd.Side == oddSide).OrderBy(odd => odd.Index);
            if (foundOdds != null)
            {
                odds.AddRange(foundOdds);
            }
        }

        return odds;
    }

    public static List<Odd>? GetMarketAlternateOdds(this Fixture fixture, MarketType marketType, ushort periodNumber,
        OddSide oddSide)
    {
        List<Odd> odds = [];
        IEnumerable<Market>? markets = fixture.Markets?.Where(market =>
            market.Type == marketType && market.PeriodNumber == periodNumber);
        if (markets == null)
        {
            return odds;
        }

        Market? mainMarket = fixture.GetMainMarketOfType(marketType, periodNumber);
        foreach (Market market in markets)
        {
            // Here the main market's Index 0 odd is excluded, as in the contestant-based overload.
            // No markets are trimmed, though, so odds from every market of the type and period are
            // included.
            var foundOdds = market.Odds?.Where(odd => odd.Side == oddSide &&
                                                      (odd.MarketId != mainMarket?.Id || odd.Index > 0))
                .OrderBy(odd => odd.Index);
            if (foundOdds != null)
            {
                odds.AddRange(foundOdds);
            }
        }

        return odds;
    }

    /// <summary>
    /// Fixtures of any other type are always displayable. A multi-way head-to-head fixture needs at
    /// least one contestant with main odds in the period, and it is hidden when it has no
    /// contestants.
    /// </summary>
    public static bool CanDisplayFixture(this Fixture fixture, ushort periodNumber)
    {
        if (fixture.Type != FixtureType.MultiWayHeadToHead)
        {
            return true;
        }

        List<Contestant> contestants = fixture.Contestants?.ToList() ?? [];
        foreach (Contestant contestant in contestants)
        {
            List<Odd>? mainOdds = fixture?.GetMainOddsForContestant(contestant.Id, periodNumber);
            var hasOdds = mainOdds?.Count > 0;
            if (hasOdds)
            {
                return true;
            }
        }

        return false;
    }
}
