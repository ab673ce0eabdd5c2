/*
 * Routes each bet to a calculator chosen by its class and then checks the computed amounts against
 * wager limits. CalculateBet picks a direction from the bet's RiskOrWinType and calls
 * CalculateToWin or CalculateRisk. Each of those clears the bet's error state, runs the
 * calculator, records the entered side and the wager amount on the result's bet, and runs
 * CheckBetLimits only when the calculation succeeded. Minimum and maximum limits are read from
 * IWagerTypesStore and cached per bet type and live flag on first use. The two total methods pick
 * the calculator from the list's element type and return null when none matches.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services.Calculation;

using System.Linq;
using Microsoft.Extensions.Logging;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;
using CALDAFEN.Wagering.BetCalculation.Models;

/// <summary>
/// Provides calculation services for different bet types, including straight, parlay, round-robin, teaser and if bets.
/// </summary>
/// <param name="straightBetCalculation">The straight bet calculation logic.</param>
/// <param name="parlayBetCalculation">The parlay bet calculation logic.</param>
/// <param name="roundRobinCalculation">The round-robin bet calculation logic.</param>
/// <param name="teaserBetCalculation">The teaser bet calculation logic.</param>
/// <param name="ifBetCalculation">The if bet calculation logic.</param>
/// <param name="wagerTypesStore">The store containing wager type settings.</param>    
/// <param name="logger">The logger instance for logging purposes.</param>
public class BetCalculator(IBetCalculation<StraightBet> straightBetCalculation, IBetCalculation<ParlayBet> parlayBetCalculation, IBetCalculation<RoundRobinBet> roundRobinCalculation, IBetCalculation<TeaserBet> teaserBetCalculation, IBetCalculation<IfBet> ifBetCalculation, IWagerTypesStore wagerTypesStore, ILogger<BetCalculator> logger) : IBetCalculator
{
    /// <summary>
    /// Values are stored as object because the calculators have different generic types; each
    /// lookup casts back to IBetCalculation&lt;TBet&gt;.
    /// </summary>
    private readonly Dictionary<Type, object> _calculators = new()
    {
        { typeof(StraightBet), straightBetCalculation },
        { typeof(ParlayBet), parlayBetCalculation },
        { typeof(RoundRobinBet), roundRobinCalculation },
        { typeof(TeaserBet), teaserBetCalculation },
        { typeof(IfBet), ifBetCalculation },
    };

    private readonly IWagerTypesStore _wagerTypesStore = wagerTypesStore;
    private readonly ILogger<BetCalculator> _logger = logger;

    /// <summary>
    /// Lazily filled caches of limits keyed by bet type and live flag; an entry is never refreshed,
    /// so later store changes do not reach this instance once a key is cached.
    /// </summary>
    private readonly Dictionary<(Type betType, bool isLive), decimal> _minWagerValues = [];
    private readonly Dictionary<(Type betType, bool isLive), decimal> _maxWagerValues = [];

    /// <summary>
    /// Calculates the risk amount based on the bet and win amount.
    /// </summary>
    public BetCalculationResult<TBet> CalculateRisk<TBet>(TBet bet, decimal winAmount)
        where TBet : Bet
    {
        ArgumentNullException.ThrowIfNull(bet);

        // The key is the bet's runtime type, but the stored calculator must also be an
        // IBetCalculation of the static TBet, so both checks must pass to proceed.
        if (!_calculators.TryGetValue(bet.GetType(), out object? calculatorObj) ||
            calculatorObj is not IBetCalculation<TBet> calculator)
        {
            var errorResult = new BetCalculationResult<TBet>
            {
                Bet = bet
            };
            // This path reports the error on the Win side, matching the win amount given as input.
            errorResult.AddError(BetCalculationError.DefaultErrors.GeneralError(
                $"No calculator defined for bet type: {typeof(TBet).Name}",
                [], BetCalculationErrorSide.Win));
            return errorResult;
        }

        // Clears errors left over from an earlier calculation so the new result starts from a
        // clean state.
        ResetBetError(bet);
        // Perform the calculation
        BetCalculationResult<TBet> result = calculator.CalculateRiskAmount(bet, winAmount);
        // The win amount was the input here, so the bet is marked as win-driven and its wager
        // amount becomes that win figure.
        result.Bet.RiskOrWinType = RiskOrWinType.WinAmount; // Set the risk or win type to WinAmount
        result.Bet.WagerAmount = result.Win; // Update the wager amount based on the result

        if (result.Success)
        {
            // Limit checks run only on a successful calculation, so a failed result keeps just the
            // calculator's own errors.
            return CheckBetLimits(bet, result);
        }

        return result;
    }

    /// <summary>
    /// Calculates the win amount based on the bet and risk amount.
    /// </summary>
    public BetCalculationResult<TBet> CalculateToWin<TBet>(TBet bet, decimal riskAmount)
        where TBet : Bet
    {
        ArgumentNullException.ThrowIfNull(bet);

        var response = new BetCalculationResult<TBet>
        {
            Bet = bet
        };

        if (!_calculators.TryGetValue(bet.GetType(), out object? calculatorObj) ||
            calculatorObj is not IBetCalculation<TBet> calculator)
        {
            // Unlike CalculateRisk, the unknown-type error is reported on the Risk side, the side
            // the caller entered.
            response.AddError(BetCalculationError.DefaultErrors.GeneralError(
                $"No calculator defined for bet type: {typeof(TBet).Name}",
                [], BetCalculationErrorSide.Risk));
            return response;
        }

        ResetBetError(bet);
        // Perform the calculation
        BetCalculationResult<TBet> result = calculator.CalculateToWinAmount(bet, riskAmount);
        // The risk amount was the input, so the bet is marked risk-driven and WagerAmount holds
        // the risk figure.
        result.Bet.RiskOrWinType = RiskOrWinType.RiskAmount; // Set the risk or win type to RiskAmount
        result.Bet.WagerAmount = result.Risk; // Update the wager amount based on the result

        if (result.Success)
        {
            return CheckBetLimits(bet, result);
        }

        return result;
    }

    /// <summary>
    /// Calculate bet depending on its' risk or win state.
    /// </summary>
    public BetCalculationResult<TBet> CalculateBet<TBet>(TBet bet)
        where TBet : Bet
    {
        ArgumentNullException.ThrowIfNull(bet);

        switch (bet.RiskOrWinType)
        {
            // Any RiskOrWinType whose underlying value is at or below RiskAmount's is treated as
            // risk-driven and uses the bet's RiskAmount; every other value computes risk from
            // ToWinAmount.
            case <= RiskOrWinType.RiskAmount:
                return CalculateToWin(bet, bet.RiskAmount);
            default:
                return CalculateRisk(bet, bet.ToWinAmount);
        }
    }

    /// <summary>
    /// Gets the total risk amount for a list of bets.
    /// </summary>
    public decimal? GetTotalRisk<TBet>(List<TBet> bets)
        where TBet : Bet
    {
        // Unlike the per-bet methods, the calculator comes from the list's element type, not from
        // the runtime types of the bets in it.
        if (!_calculators.TryGetValue(typeof(TBet), out object? calculatorObj) ||
            calculatorObj is not IBetCalculation<TBet> calculator)
        {
            _logger.LogInformation("No calculator defined for bet type: {betType}", typeof(TBet).Name);
            // A missing calculator is logged and yields null instead of an error result.
            return null;
        }

        return calculator.GetTotalRisk(bets);
    }

    /// <summary>
    /// Gets the total win amount for a list of bets.
    /// </summary>
    public decimal? GetTotalToWin<TBet>(List<TBet> bets)
        where TBet : Bet
    {
        if (!_calculators.TryGetValue(typeof(TBet), out object? calculatorObj) ||
            calculatorObj is not IBetCalculation<TBet> calculator)
        {
            _logger.LogInformation("No calculator defined for bet type: {betType}", typeof(TBet).Name);
            return null;
        }

        return calculator.GetTotalToWin(bets);
    }

    /// <summary>
    /// Checks if the bet exceeds the defined limits and adds errors to the result if it does.
    /// </summary>
    private BetCalculationResult<TBet> CheckBetLimits<TBet>(TBet bet, BetCalculationResult<TBet> calculationResult) where TBet : Bet
    {
        decimal minimumWagerValueForBet = GetMinWagerValueForBet(bet);
        decimal maximumWagerValueForBet = GetMaxWagerValueForBet(bet);

        // The smaller of risk and win is tested against the maximum; for example, risk 110 and win
        // 100 against a limit of 50 tests 100.
        decimal maxWager = Math.Min(calculationResult.Bet.RiskAmount, calculationResult.Bet.ToWinAmount);
        if (maxWager > maximumWagerValueForBet)
        {
            // The error lands on Risk only when the smaller amount equals the result's Risk; in
            // the 110/100 example it equals neither, so it lands on Win.
            BetCalculationErrorSide side = maxWager == calculationResult.Risk ? BetCalculationErrorSide.Risk : BetCalculationErrorSide.Win;
            var maxRiskExceededError = BetCalculationError.DefaultErrors.MaxRiskExceeded(maximumWagerValueForBet, side);
            calculationResult.AddError(maxRiskExceededError);
            return calculationResult;
        }

        // Checks stop at the first broken limit, so a result gets at most one limit error: maximum
        // first, then risk minimum, then win minimum, then the wager-type cap.
        if (calculationResult.Bet.RiskAmount < minimumWagerValueForBet)
        {
            var minRiskExceededError = BetCalculationError.DefaultErrors.MinRiskExceeded(minimumWagerValueForBet, BetCalculationErrorSide.Risk);
            calculationResult.AddError(minRiskExceededError);
            return calculationResult;
        }

        if (calculationResult.Bet.ToWinAmount < minimumWagerValueForBet)
        {
            var minRiskExceededError = BetCalculationError.DefaultErrors.MinRiskExceeded(minimumWagerValueForBet, BetCalculationErrorSide.Win);
            calculationResult.AddError(minRiskExceededError);
            return calculationResult;
        }

        // The per-wager-type cap applies only to non-live parlay, teaser and payoff teaser bets.
        if (!bet.IsLive && bet.WagerType is CWagerType.Parlay or CWagerType.Teaser or CWagerType.PayoffTeaser)
        {
            // Finds the MaxRisk of the entry whose WagerTypeId matches the bet; a missing store
            // list, entry or value leaves maxRisk null.
            decimal? maxRisk = _wagerTypesStore.WagerTypes?.Where(p => p.WagerTypeId == bet.WagerTypeId).FirstOrDefault()?.MaxRisk;
            // A null maxRisk makes this false, so no cap applies; with MaxRisk 500, a RiskAmount
            // of 600 adds the error.
            if (bet.RiskAmount > maxRisk.GetValueOrDefault() && maxRisk.HasValue)
            {
                calculationResult.AddError(BetCalculationError.DefaultErrors.MaxRiskParlayTeaser(maxRisk.GetValueOrDefault(), BetCalculationErrorSide.Risk));
                return calculationResult;
            }
        }

        return calculationResult;
    }

    private decimal GetMinWagerValueForBet<TBet>(TBet bet)
        where TBet : Bet
    {
        if (_minWagerValues.TryGetValue((typeof(TBet), bet.IsLive), out decimal minimumWagerValueForBet))
        {
            return minimumWagerValueForBet;
        }

        // A live straight or live parlay bet takes its minimum from the live profile, falling back
        // to 0 when there is no profile; any other bet uses the store's general MinWager.
        _minWagerValues.Add(
            (typeof(TBet), bet.IsLive),
            bet is StraightBet && bet.IsLive
            ? _wagerTypesStore.PlayerLiveProfile?.StraightMinWager ?? 0m
            : bet is ParlayBet && bet.IsLive
                ? _wagerTypesStore.PlayerLiveProfile?.ParlayMinWager ?? 0m
                : _wagerTypesStore.MinWager);

        return _minWagerValues[(typeof(TBet), bet.IsLive)];
    }

    private decimal GetMaxWagerValueForBet<TBet>(TBet bet)
        where TBet : Bet
    {
        if (_maxWagerValues.TryGetValue((typeof(TBet), bet.IsLive), out decimal maximumWagerValueForBet))
        {
            return maximumWagerValueForBet;
        }

        // A live straight bet without a live profile falls back to a maximum of 150,000, and a
        // live parlay without one falls back to 0; non-live bets and other types use the store's
        // MaxWager.
        _maxWagerValues.Add(
            (typeof(TBet), bet.IsLive),
            bet is StraightBet && bet.IsLive
            ? _wagerTypesStore.PlayerLiveProfile?.StraightMaxWager ?? 150_000
            : bet is ParlayBet && bet.IsLive
                ? _wagerTypesStore.PlayerLiveProfile?.ParlayMaxWager ?? 0m
                : _wagerTypesStore.MaxWager);

        return _maxWagerValues[(typeof(TBet), bet.IsLive)];
    }

    /// <summary>
    /// Thin wrapper so both calculation paths clear the bet's errors the same way before
    /// calculating.
    /// </summary>
    private static void ResetBetError<TBet>(TBet bet)
        where TBet : Bet
    {
        bet.ResetErrorState();
    }
}
