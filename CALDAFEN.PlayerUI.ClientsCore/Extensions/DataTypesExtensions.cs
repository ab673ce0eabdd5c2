/*
 * Stateless extension helpers that turn odds, prices, lines, money and bet lists into display text
 * or totals, along with generic subset and ordering enumeration. The only shared state is a fixed
 * per-sport teaser table. That table maps a sport id and an odd side to a setting on the bet type.
 * The signed line formatter builds on the plain line formatter, and the object money overload
 * sends boxed decimals to the decimal version.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Helpers;

namespace CALDAFEN.PlayerUI.ClientsCore.Extensions;

public static class DataTypesExtensions
{
    //capitalize the first letter of string which starts with lowercase
    public static string? NormalizeDisplayValue(this string value)
    {
        // Null or empty input is returned as is, so value[0] below is only read on a non-empty
        // string.
        if (string.IsNullOrEmpty(value)) return value;

        // Only a lowercase first letter is changed: "draw`" ends as "Draw" after the backtick step
        // below, while "NFL" is left untouched.
        if (char.IsLower(value[0]))
        {
            var firstChar = value[0];
            firstChar = char.ToUpper(firstChar);
            value = value.Remove(0, 1);
            value = value.Insert(0, firstChar.ToString());
        }

        // A single trailing backtick is stripped whether or not the first letter changed.
        if (value.EndsWith('`')) value = value.Remove(value.Length - 1, 1);

        return value;
    }

    public static string GetPriceDisplayValue(this int price)
    {
        // Negative prices already carry their minus sign and positive ones get a plus, so -110
        // gives "-110" and 150 gives "+150".
        return price switch
        {
            < 0 => $"{price}",
            0 => "0",
            _ => $"+{price}"
        };
    }

    public static string? GetContestantDisplayName(this Odd odd)
    {
        // A named contestant takes priority. Otherwise the side picks the label, with the line
        // appended for totals, so Over with 47.5 gives "Over 47.5".
        return odd.Contestant is not null ? odd.Contestant.Name : odd.Side switch
        {
            OddSide.Draw => "Draw",
            OddSide.Over => $"Over {odd.Line}",
            OddSide.Under => $"Under {odd.Line}",
            _ => "Undefined"
        };
    }

    #region Teaser

    /// <summary>
    /// Keyed by sport id string. Each entry returns the bet type's side setting for Home or Away,
    /// its total setting for Over or Under, and 0 for any other side.
    /// </summary>
    private static readonly Dictionary<string, Func<BetType, OddSide, float>> _teaserPointsDefinitions = new()
    {
        {
            SportIdsConstants.NFL,
            (betType, oddSide) =>
            {
                return oddSide switch
                {
                    OddSide.Home => betType.NFLSide,
                    OddSide.Away => betType.NFLSide,
                    OddSide.Over => betType.NFLTotal,
                    OddSide.Under => betType.NFLTotal,
                    _ => 0
                };
            }
        },
        {
            SportIdsConstants.CFB,
            (betType, oddSide) =>
            {
                return oddSide switch
                {
                    OddSide.Home => betType.CFBSide,
                    OddSide.Away => betType.CFBSide,
                    OddSide.Over => betType.CFBTotal,
                    OddSide.Under => betType.CFBTotal,
                    _ => 0
                };
            }
        },
        {
            SportIdsConstants.NBA,
            (betType, oddSide) =>
            {
                return oddSide switch
                {
                    OddSide.Home => betType.NBASide,
                    OddSide.Away => betType.NBASide,
                    OddSide.Over => betType.NBATotal,
                    OddSide.Under => betType.NBATotal,
                    _ => 0
                };
            }
        },
        {
            SportIdsConstants.CBB,
            (betType, oddSide) =>
            {
                return oddSide switch
                {
                    OddSide.Home => betType.CBBSide,
                    OddSide.Away => betType.CBBSide,
                    OddSide.Over => betType.CBBTotal,
                    OddSide.Under => betType.CBBTotal,
                    _ => 0
                };
            }
        }
    };

    public static float GetTeaserPoints(this BetType betType, string dSpId, OddSide oddSide)
    {
        // A sport id with no entry yields 0 teaser points.
        if (_teaserPointsDefinitions.TryGetValue(dSpId, out var teaserPointsFunc))
            return teaserPointsFunc.Invoke(betType, oddSide);

        return 0;
    }

    #endregion

    public static decimal GetTotalToWin(this List<Bet> bets)
    {
        // Bets flagged with an error are left out of both totals, so an empty list, or one with
        // only errored bets, sums to 0.
        return bets.Where(bet => !bet.HasError).Sum(bet => bet.ToWinAmount);
    }

    public static decimal GetTotalWager(this List<Bet> bets)
    {
        return bets.Where(bet => !bet.HasError).Sum(bet => bet.RiskAmount);
    }

    public static bool HaveValidBets(this List<Bet> bets)
    {
        // False for an empty list or when every bet has an error.
        return bets.Any(bet => !bet.HasError);
    }

    public static string GetPriceDisplayValue(this int? price)
    {
        return price switch
        {
            < 0 => $"{price}",
            0 => "0",
            _ => $"+{price}"
        };
    }

    public static string GetTypeIfBetDisplayValue(this int? typeIfBet)
    {
        // Only codes 1 to 4 have labels; null and any other code give "Undefined".
        return typeIfBet switch
        {
            1 => "If Win Only",
            2 => "If Win or Tie",
            3 => "Win Reverse",
            4 => "Action Reverse",
            _ => "Undefined"
        };
    }

    #region Parlay

    public static IEnumerable<IEnumerable<T>> GetCombinations<T>(this IEnumerable<T> items)
    {
        // The empty sequence ends the recursion, and the result holds every non-empty subset, 2^n
        // - 1 of them. For [a, b], the tail [b] yields {[b]}, which expands to [b] and [a, b], and
        // prepending [a] gives {[a], [b], [a, b]}. items is enumerated lazily and more than once,
        // so it should be re-enumerable.
        if (!items.Any()) return Array.Empty<IEnumerable<T>>();

        var head = items.Take(1);
        // Each subset of the tail appears once as is and once with the head in front, and the head
        // also stands alone.
        return items.Skip(1).GetCombinations()
            .SelectMany(combination => new[] { combination, head.Concat(combination) })
            .Prepend(head);
    }

    public static IEnumerable<IEnumerable<T>> Permutations<T>(this IEnumerable<T> source)
    {
        var list = source.ToList();
        // The source is copied once into a list so the recursion can enumerate it repeatedly. An
        // empty source gives no permutations rather than one empty ordering.
        return list.Count == 0 ? Array.Empty<IEnumerable<T>>() : PermutationsImpl(list);
    }

    private static IEnumerable<IEnumerable<T>> PermutationsImpl<T>(IEnumerable<T> list)
    {
        // Each item is placed first in turn, followed by every ordering of the rest, so [a, b, c]
        // yields 6 sequences. Except removes by equality and drops every equal copy, so the output
        // assumes distinct items.
        if (list.Count() == 1)
            yield return list;
        else
            foreach (var item in list)
            foreach (var sublist in PermutationsImpl(list.Except([item])))
                yield return new[] { item }.Concat(sublist);
    }

    #endregion

    #region Line

    public static string? GetLineFormattedString(this decimal? line)
    {
        // "#0.##" keeps at least one integer digit and at most two decimals, so 2.5 gives "2.5", 3
        // gives "3" and 3.456 gives "3.46". A null line stays null.
        return line?.ToString("#0.##");
    }

    public static string? GetLineFormattedString(this float? line)
    {
        return line?.ToString("#0.##");
    }

    public static string? GetSignedLineFormattedString(this decimal? line)
    {
        // Only positive lines gain a plus and negatives keep their minus. A null line is not
        // greater than zero, so it stays null.
        return line > 0 ? "+" + line.GetLineFormattedString() : line.GetLineFormattedString();
    }

    #endregion

    #region Money

    public static string GetMoneyFormattedString(this decimal money, string currencySymbol = "$")
    {
        // The symbol becomes literal text in the custom format, so 12.5 gives "$12.5" and -5 gives
        // "-$5".
        return money.ToString(currencySymbol + "#0.##");
    }

    public static string GetMoneyFormattedString(this object money, string currencySymbol = "$")
    {
        // A boxed decimal is routed to the decimal overload. Any other value is printed with its
        // own ToString after the symbol, and null prints only the symbol.
        if (money is decimal d) return GetMoneyFormattedString(d, currencySymbol);

        return $"{currencySymbol}{money}";
    }

    #endregion

    public static bool ShouldSelectPitcher(this Odd odd)
    {
        // The property pattern fails when Market or Fixture is null, so the result is false then.
        // True needs an unlocked, not-live MLB moneyline odd whose contestant names a pitcher.
        if (odd is { Locked: false, Market.Fixture.IsLive: false } &&
            odd.Market?.Type == MarketType.Moneyline &&
            odd?.Market?.Fixture?.Event?.SportId == (int)SportIds.MLB &&
            !string.IsNullOrEmpty(odd.Contestant?.Pitcher))
            return true;

        return false;
    }

    public static string Capitalize(this string input)
    {
        // Lowercasing first matters because ToTitleCase leaves all-uppercase words unchanged; with
        // it, "NEW YORK" becomes "New York".
        return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(input.ToLower());
    }
}
