/*
 * Works out stakes and payouts for if-bets and reverse bets. Single-leg amounts are handed to the
 * injected straight-bet calculator, and its results are copied back onto the bet. Group totals
 * turn the bets into conditional picks inside one Wager and pass it to the BetCalc routine chosen
 * by the first bet's wager type. Decimal use and rounding are read from the wager types store on
 * each call.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.SDK.DTO.Types;
using CALDAFEN.Wagering.BetCalculation;
using CALDAFEN.Wagering.BetCalculation.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services.Calculation;

/// <summary>
/// Both totals methods build picks the same way and differ only in which BetCalc result field, and
/// which fallback sum, they return.
/// </summary>
public class IfBetCalculation : IBetCalculation<IfBet>
{
    /// <summary>
    /// Computes per-leg risk and win; an IfBet is passed to it directly.
    /// </summary>
    private readonly IBetCalculation<StraightBet> _straightCalculation;
    /// <summary>
    /// Supplies UseDecimals and RoundType for every Wager built by the totals methods.
    /// </summary>
    private readonly IWagerTypesStore _wagerTypesStore;

    public IfBetCalculation(
        IBetCalculation<StraightBet> straightCalculation,
        IWagerTypesStore wagerTypesStore)
    {
        _straightCalculation = straightCalculation;
        _wagerTypesStore = wagerTypesStore;
    }

    public BetCalculationResult<IfBet> CalculateToWinAmount(IfBet bet, decimal riskAmount)
    {
        ArgumentNullException.ThrowIfNull(bet);
        // The straight result is used as is, with no if-bet rule applied to single-leg amounts.
        var result = _straightCalculation.CalculateToWinAmount(bet, riskAmount);
        var calculation = new BetCalculationResult<IfBet>
        {
            Bet = bet,
            Win = result.Win,
            Risk = result.Risk,
        };
        // Bet refers to the caller's object, so these writes update the bet itself as well as the
        // returned result.
        calculation.Bet.RiskAmount = result.Risk;
        calculation.Bet.ToWinAmount = result.Win;
        return calculation;
    }

    public BetCalculationResult<IfBet> CalculateRiskAmount(IfBet bet, decimal toWinAmount)
    {
        ArgumentNullException.ThrowIfNull(bet);
        var result = _straightCalculation.CalculateRiskAmount(bet, toWinAmount);
        var calculation = new BetCalculationResult<IfBet>
        {
            Bet = bet,
            Win = result.Win,
            Risk = result.Risk,
        };
        // Same write-back as in CalculateToWinAmount, keeping the bet's amounts in step with the
        // returned result.
        calculation.Bet.RiskAmount = result.Risk;
        calculation.Bet.ToWinAmount = result.Win;
        return calculation;
    }

    public decimal? GetTotalRisk(List<IfBet> bets)
    {
        // A null list returns null through the null-conditional chain, and an empty list sums to
        // 0.
        if (bets is not { Count: > 0 })
        {
            return bets?.Where(bet => !bet.HasError).Sum(bet => bet.RiskAmount);
        }
        // Only the first bet's Type is read, and every pick is treated as part of a wager of that
        // type. A null first element falls back to the enum default.
        var type = (CWagerType?)bets?.FirstOrDefault()?.Type ?? default(CWagerType);
        var picks = new List<Pick>();
        foreach (var bet in bets)
        {
            // Each bet becomes a pick, including bets with HasError, which the fallback sums skip.
            // The price is the bought-points price only when points are non-zero; otherwise
            // Odd.Price must hold a value. Reverse types force RiskOrWinType.Risk whatever the
            // bet's own setting.
            picks.Add(new PickConditional
            {
                Price = (bet.Odd.BuyPoints is not null && bet.Odd.BuyPoints?.Points != 0f) ? bet.Odd.BuyPoints.NewPrice : bet.Odd.Price.Value,
                PickAmount = (double)bet.WagerAmount,
                RiskOrWinType = type is CWagerType.ReverseWin or CWagerType.ReverseAction
                    ? RiskOrWinType.Risk
                    : bet.RiskOrWinType,
            });
        }

        var wager = new Wager
        {
            Picks = picks,
            UseDecimals = _wagerTypesStore.UseDecimals,
            RoundType = _wagerTypesStore.RoundType
        };
        // For example, a ReverseWin first bet sends the wager to ReverseWinBetCalc and returns its
        // MaxRisking as a decimal. Any type outside these four skips the library and sums
        // RiskAmount over error-free bets.
        switch (type)
        {
            case CWagerType.IfWinOnly:
                wager.WagerType = WagerType.IfWinOnly; return (decimal)BetCalc.IfBetWinOnlyBetCalc(wager).MaxRisking;
            case CWagerType.IfWinOrTie:
                wager.WagerType = WagerType.IfWinOrTie; return (decimal)BetCalc.IfBetWinOrTieBetCalc(wager).MaxRisking;
            case CWagerType.ReverseWin:
                wager.WagerType = WagerType.ReverseWin; return (decimal)BetCalc.ReverseWinBetCalc(wager).MaxRisking;
            case CWagerType.ReverseAction:
                wager.WagerType = WagerType.ReverseAction; return (decimal)BetCalc.ReverseActionBetCalc(wager).MaxRisking;
        
            default:
                return bets?.Where(bet => !bet.HasError).Sum(bet => bet.RiskAmount);
        }
    }

    public decimal? GetTotalToWin(List<IfBet> bets)
    {
        // As in GetTotalRisk, a null list gives null and an empty list gives 0.
        if (bets is not { Count: > 0 })
        {
            return bets?.Where(bet => !bet.HasError).Sum(bet => bet.RiskAmount);
        }
        var type = (CWagerType?)bets?.FirstOrDefault()?.Type ?? default(CWagerType);
        var picks = new List<Pick>();
        // Builds the same picks as GetTotalRisk, so any change to pricing or RiskOrWinType rules
        // has to be made in both methods.
        foreach (var bet in bets)
        {
            picks.Add(new PickConditional
            {
                Price = (bet.Odd.BuyPoints is not null && bet.Odd.BuyPoints?.Points != 0f) ? bet.Odd.BuyPoints.NewPrice : bet.Odd.Price.Value,
                PickAmount = (double)bet.WagerAmount,
                RiskOrWinType = type is CWagerType.ReverseWin or CWagerType.ReverseAction
                    ? RiskOrWinType.Risk
                    : bet.RiskOrWinType,
            });
        }

        var wager = new Wager
        {
            Picks = picks,
            UseDecimals = _wagerTypesStore.UseDecimals,
            RoundType = _wagerTypesStore.RoundType
        };
        // Same dispatch as GetTotalRisk, but it returns MaxTowin, and the fallback sums
        // ToWinAmount.
        switch (type)
        {
            case CWagerType.IfWinOnly:
                wager.WagerType = WagerType.IfWinOnly; return (decimal)BetCalc.IfBetWinOnlyBetCalc(wager).MaxTowin;
            case CWagerType.IfWinOrTie:
                wager.WagerType = WagerType.IfWinOrTie; return (decimal)BetCalc.IfBetWinOrTieBetCalc(wager).MaxTowin;
            case CWagerType.ReverseWin:
                wager.WagerType = WagerType.ReverseWin; return (decimal)BetCalc.ReverseWinBetCalc(wager).MaxTowin;
            case CWagerType.ReverseAction:
                wager.WagerType = WagerType.ReverseAction; return (decimal)BetCalc.ReverseActionBetCalc(wager).MaxTowin;

            default:
                return bets?.Where(bet => !bet.HasError).Sum(bet => bet.ToWinAmount);
        }
    }
}
