// Stand-in replacement of the maker's wagering calculation library, written from its callers in ClientsCore.
using CALDAFEN.Wagering.BetCalculation.Models;

namespace CALDAFEN.Wagering.BetCalculation;

/// <summary>
/// Bet amounts in American odds. Invalid input (a price between -100 and 100, no payout row,
/// a bad combination size) throws ArgumentException.
/// </summary>
public static class BetCalc
{
    private const int StandardPrice = -110;

    /// <summary>
    /// One line per pick: risk entered (TO_WIN) gives the win, win entered (TO_RISK) the risk.
    /// </summary>
    public static IEnumerable<LineCalculated> StraightBetCalc(Wager wager)
    {
        var lines = new List<LineCalculated>();
        foreach (var pick in wager.Picks)
        {
            var (risk, win) = RiskAndWin(pick.Price, wager.AmountWagered, pick.RiskOrWinType);
            if (wager.FreePlay && wager.FreePlayMaxPayout > 0)
            {
                win = Math.Min(win, wager.FreePlayMaxPayout);
            }
            lines.Add(new LineCalculated
            {
                Risk = Round(risk, wager.UseDecimals, wager.RoundType),
                Win = Round(win, wager.UseDecimals, wager.RoundType)
            });
        }
        return lines;
    }

    public static CalculationResult ParlayBetCalc(Parlay parlay)
    {
        var win = ParlayToWin(parlay, parlay.Picks);
        return new CalculationResult { MaxRisking = parlay.AmountWagered, MaxTowin = win };
    }

    /// <summary>
    /// Every combination of TotalTeamsInCombinationParlays picks is a parlay staked AmountWagered:
    /// the risk is the stake times the number of parlays, the win the sum of their wins.
    /// </summary>
    public static CalculationResult RoundRobinBetCalc(RoundRobin roundRobin)
    {
        int size = roundRobin.TotalTeamsInCombinationParlays;
        if (size < 1 || size > roundRobin.Picks.Count)
        {
            throw new ArgumentException($"Cannot make parlays of {size} out of {roundRobin.Picks.Count} picks.");
        }

        var parlay = new Parlay
        {
            FreePlay = roundRobin.FreePlay,
            FreePlayMaxPayout = roundRobin.FreePlayMaxPayout,
            AmountWagered = roundRobin.AmountWagered,
            MaxPayOut = roundRobin.ParlayMaxPayOut,
            LowerUseDefault = roundRobin.ParlayLowerUseDefault,
            WagerType = roundRobin.WagerType,
            MaxWin = roundRobin.ParlayMaxWin,
            FormulaType = roundRobin.ParlayFormulaType,
            ParlayOdds = roundRobin.ParlayOdds,
            UseDecimals = roundRobin.UseDecimals,
            RoundType = roundRobin.RoundType,
            BasicSports = roundRobin.BasicSports,
            ExtraJuice = roundRobin.ParlayExtraJuice,
            BookUseTrueOdds = roundRobin.ParlayBookUseTrueOdds,
            ProfileTrueOddsOptions = roundRobin.ParlayProfileTrueOddsOptions
        };

        var result = new CalculationResult();
        foreach (var legs in Combinations(roundRobin.Picks, size))
        {
            result.MaxRisking += roundRobin.AmountWagered;
            result.MaxTowin += ParlayToWin(parlay, legs);
        }
        result.MaxTowin = Round(result.MaxTowin, roundRobin.UseDecimals, roundRobin.RoundType);
        return result;
    }

    /// <summary>
    /// A teaser is paid at the price of the row for its number of legs.
    /// </summary>
    public static CalculationResult TeaserBetCalc(Teaser teaser)
    {
        var row = teaser.TeaserOdds.FirstOrDefault(o => o.NumberTeams == teaser.NumberOfTeams)
                  ?? throw new ArgumentException($"No teaser payout for {teaser.NumberOfTeams} teams.");
        var (risk, win) = RiskAndWin(row.PayOut, teaser.AmountWagered, teaser.RiskOrWinType);
        if (teaser.FreePlay && teaser.FreePlayMaxPayout > 0)
        {
            win = Math.Min(win, teaser.FreePlayMaxPayout);
        }
        return new CalculationResult
        {
            MaxRisking = Round(risk, teaser.UseDecimals, teaser.RoundType),
            MaxTowin = Round(win, teaser.UseDecimals, teaser.RoundType)
        };
    }

    /// <summary>The chain goes on to the next pick only after a win.</summary>
    public static CalculationResult IfBetWinOnlyBetCalc(Wager wager) => ChainCalc(wager, onPush: false, reverse: false);

    /// <summary>The chain goes on after a win or a push.</summary>
    public static CalculationResult IfBetWinOrTieBetCalc(Wager wager) => ChainCalc(wager, onPush: true, reverse: false);

    /// <summary>Win-only chains in the given order and in the reverse order.</summary>
    public static CalculationResult ReverseWinBetCalc(Wager wager) => ChainCalc(wager, onPush: false, reverse: true);

    /// <summary>Win-or-push chains in the given order and in the reverse order.</summary>
    public static CalculationResult ReverseActionBetCalc(Wager wager) => ChainCalc(wager, onPush: true, reverse: true);

    /// <summary>
    /// Tries every outcome (win, push, loss) of every pick: the largest loss is the risk, the
    /// largest gain the win.
    /// </summary>
    private static CalculationResult ChainCalc(Wager wager, bool onPush, bool reverse)
    {
        var legs = wager.Picks.Select(pick => RiskAndWin(pick.Price,
            (pick as PickConditional)?.PickAmount ?? wager.AmountWagered, pick.RiskOrWinType)).ToArray();
        int n = legs.Length, combinations = (int)Math.Pow(3, n);
        var outcomes = new int[n]; // 0 win, 1 push, 2 loss
        double worst = 0, best = 0;
        for (int combination = 0; combination < combinations; combination++)
        {
            for (int i = 0, rest = combination; i < n; i++, rest /= 3)
            {
                outcomes[i] = rest % 3;
            }
            double net = ChainNet(legs, outcomes, Enumerable.Range(0, n), onPush);
            if (reverse)
            {
                net += ChainNet(legs, outcomes, Enumerable.Range(0, n).Reverse(), onPush);
            }
            worst = Math.Min(worst, net);
            best = Math.Max(best, net);
        }
        return new CalculationResult
        {
            MaxRisking = Round(Math.Abs(worst), wager.UseDecimals, wager.RoundType),
            MaxTowin = Round(best, wager.UseDecimals, wager.RoundType)
        };
    }

    private static double ChainNet((double Risk, double Win)[] legs, int[] outcomes, IEnumerable<int> order, bool onPush)
    {
        double net = 0;
        foreach (int i in order)
        {
            if (outcomes[i] == 0)
            {
                net += legs[i].Win;
            }
            else if (outcomes[i] == 2)
            {
                return net - legs[i].Risk;
            }
            else if (!onPush)
            {
                return net;
            }
        }
        return net;
    }

    /// <summary>
    /// To-win of one parlay of the given picks plus the parlay's open spots, with its caps.
    /// </summary>
    private static double ParlayToWin(Parlay parlay, IReadOnlyList<Pick> picks)
    {
        int teams = picks.Count + parlay.OpenSpots;
        if (teams < 1)
        {
            throw new ArgumentException("A parlay needs at least one leg.");
        }

        double risk = parlay.AmountWagered, win;
        bool trueOdds = parlay.FormulaType == ParlayFormulaType.TrueOdds || parlay.BookUseTrueOdds || parlay.ProfileTrueOddsOptions
                        || picks.Any(p => parlay.BasicSports.Any(s => s.IdSport == p.IdSport && !s.IsBasicSport));
        if (trueOdds)
        {
            bool hasDefault = parlay.DefaultPrice is <= -100 or >= 100;
            int defaultPrice = hasDefault ? parlay.DefaultPrice!.Value : StandardPrice;
            double payout = 1;
            for (int spot = 0; spot < parlay.OpenSpots; spot++)
            {
                payout *= DecimalOdds(WithJuice(defaultPrice, parlay.ExtraJuice));
            }
            foreach (var pick in picks)
            {
                int price = parlay.LowerUseDefault == true && hasDefault
                            && DecimalOdds(pick.Price) < DecimalOdds(defaultPrice) ? defaultPrice : pick.Price;
                payout *= DecimalOdds(WithJuice(price, parlay.ExtraJuice));
            }
            win = risk * payout - risk;
        }
        else
        {
            var row = parlay.ParlayOdds.FirstOrDefault(o => o.NumberTeams == teams)
                      ?? throw new ArgumentException($"No parlay payout for {teams} teams.");
            win = RiskAndWin(row.PayOuts, risk, RiskOrWinType.Risk).Win;
        }

        if (parlay.MaxWin > 0)
        {
            win = Math.Min(win, parlay.MaxWin.Value);
        }
        if (parlay.MaxPayOut > 0)
        {
            win = Math.Min(win, parlay.MaxPayOut);
        }
        if (parlay.FreePlay && parlay.FreePlayMaxPayout > 0)
        {
            win = Math.Min(win, parlay.FreePlayMaxPayout);
        }
        return Round(win, parlay.UseDecimals, parlay.RoundType);
    }

    private static IEnumerable<List<Pick>> Combinations(List<Pick> picks, int size, int start = 0)
    {
        if (size == 0)
        {
            yield return [];
            yield break;
        }
        for (int i = start; i <= picks.Count - size; i++)
        {
            foreach (var rest in Combinations(picks, size - 1, i + 1))
            {
                rest.Insert(0, picks[i]);
                yield return rest;
            }
        }
    }

    /// <summary>
    /// Risk and win of a bet at an American price: the amount is the risk (Risk) or the win (ToWin).
    /// </summary>
    private static (double Risk, double Win) RiskAndWin(double price, double amount, RiskOrWinType type)
    {
        double ratio = DecimalOdds(price) - 1; // win per unit risked
        return type <= RiskOrWinType.Risk ? (amount, amount * ratio) : (amount / ratio, amount);
    }

    /// <summary>
    /// American price to decimal odds: +150 → 2.5, -110 → 1.909.
    /// </summary>
    private static double DecimalOdds(double price)
    {
        if (price > -100 && price < 100)
        {
            throw new ArgumentException($"Invalid American price {price}.");
        }
        return price > 0 ? price / 100 + 1 : 100 / -price + 1;
    }

    /// <summary>
    /// Lowers a price by the given cents, across the gap between -100 and +100 (+105 less 10 is -105).
    /// </summary>
    private static int WithJuice(int price, int cents)
    {
        int juiced = price - cents;
        return price >= 100 && juiced < 100 ? juiced - 200 : juiced;
    }

    /// <summary>
    /// Cents when UseDecimals, else whole units; RoundType rounds to the nearest, else down.
    /// </summary>
    private static double Round(double value, bool useDecimals, bool roundType)
    {
        double factor = useDecimals ? 100 : 1;
        return roundType
            ? Math.Round(value * factor, MidpointRounding.AwayFromZero) / factor
            : Math.Floor(value * factor + 1e-9) / factor;
    }
}
