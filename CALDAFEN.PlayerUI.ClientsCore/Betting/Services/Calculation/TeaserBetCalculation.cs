/*
 * Computes teaser bet amounts by converting a client TeaserBet into the wagering library's Teaser
 * model and passing it to BetCalc.TeaserBetCalc. Both methods find the wager type definition in
 * the injected store by WagerTypeId, build one pick per teaser odd and choose the payout from the
 * bought points. They differ only in whether the entered amount is read as the risk or the to-win
 * side. Results are written back onto the bet as well as returned, and any exception becomes a
 * general error on the result.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.Wagering.BetCalculation;
using CALDAFEN.Wagering.BetCalculation.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services.Calculation;

public class TeaserBetCalculation : IBetCalculation<TeaserBet>
{
    /// <summary>
    /// Supplies the wager type definitions plus the decimal-use and rounding settings passed to
    /// every calculation.
    /// </summary>
    private readonly IWagerTypesStore _wagerTypesStore;

    public TeaserBetCalculation(IWagerTypesStore wagerTypesStore)
    {
        _wagerTypesStore = wagerTypesStore;
    }

    /// <summary>
    /// Treats riskAmount as the stake and fills in both MaxRisking and MaxTowin from the library
    /// result.
    /// </summary>
    public BetCalculationResult<TeaserBet> CalculateToWinAmount(TeaserBet bet, decimal riskAmount)
    {
        ArgumentNullException.ThrowIfNull(bet);

        BetCalculationResult<TeaserBet> result = new()
        {
            Bet = bet
        };

        try
        {
            // If no wager type matches, betType is null and the later dereference throws, so the
            // caller gets a general error instead of amounts.
            BetType? betType = _wagerTypesStore?.WagerTypes?.Where(p => p.WagerTypeId == bet.WagerTypeId).FirstOrDefault();

            List<Pick> betPicks = [];

            foreach (Odd selection in bet.TeaserOdds)
            {
                // Only the price of each odd reaches the calculator; an odd with no price throws
                // and ends in the catch block.
                betPicks.Add(new Pick { Price = selection.Price!.Value });
            }

            // The payout defaults to the wager type's base PayOuts and is replaced only when
            // exactly 0.5 or 1 point was bought.
            double payOutOddPrice = (double)betType!.PayOuts;

            if (bet.BuyPoints?.Points == 0.5)
            {
                payOutOddPrice = betType.BuyHalfTeaser;
            }

            if (bet.BuyPoints?.Points == 1)
            {
                payOutOddPrice = betType.Buy1Teaser;
            }

            // AmountWagered is an int, so the amount is truncated: a risk of 25.75 is calculated
            // as 25.
            Teaser teaserBet = new()
            {
                FreePlay = bet.FreePlay,
                FreePlayMaxPayout = (double)betType.FPMaxPayout,
                AmountWagered = (int)riskAmount,
                Picks = betPicks,
                RiskOrWinType = RiskOrWinType.Risk,
                WagerType = WagerType.Teaser,
                NumberOfTeams = bet.TeaserLegs,
                TeaserOdds =
                [
                    new()
                    {
                        NumberTeams = bet.TeaserLegs,
                        PayOut = payOutOddPrice
                    }
                ],
                // Setting up Wager configs
                UseDecimals = _wagerTypesStore.UseDecimals,
                RoundType = _wagerTypesStore.RoundType
            };

            // The bet is mutated here, so even a caller that ignores the result sees the new
            // amounts.
            var calculateResult = BetCalc.TeaserBetCalc(teaserBet);
            result.Risk = (decimal)calculateResult.MaxRisking;
            result.Win = (decimal)calculateResult.MaxTowin;

            result.Bet.RiskAmount = result.Risk;
            result.Bet.ToWinAmount = result.Win;

            return result;
        }
        catch (Exception e)
        {
            // Errors from the risk-entry path are tagged with the Risk side.
            result.AddError(BetCalculationError.DefaultErrors.GeneralError(e, BetCalculationErrorSide.Risk));
            return result;
        }
    }

    /// <summary>
    /// Mirror of CalculateToWinAmount, but the entered value is the to-win amount and RiskOrWinType
    /// is ToWin.
    /// </summary>
    public BetCalculationResult<TeaserBet> CalculateRiskAmount(TeaserBet bet, decimal toWinAmount)
    {
        ArgumentNullException.ThrowIfNull(bet);

        BetCalculationResult<TeaserBet> result = new()
        {
            Bet = bet
        };

        try
        {
            BetType? betType = _wagerTypesStore?.WagerTypes?.Where(p => p.WagerTypeId == bet.WagerTypeId).FirstOrDefault();

            List<Pick> betPicks = [];

            foreach (Odd selection in bet.TeaserOdds)
            {
                betPicks.Add(new Pick { Price = selection.Price!.Value });
            }

            double payOutOddPrice = (double)betType!.PayOuts;

            if (bet.BuyPoints?.Points == 0.5)
            {
                payOutOddPrice = betType.BuyHalfTeaser;
            }

            if (bet.BuyPoints?.Points == 1)
            {
                payOutOddPrice = betType.Buy1Teaser;
            }

            Teaser teaserBet = new()
            {
                FreePlay = bet.FreePlay,
                FreePlayMaxPayout = (double)betType.FPMaxPayout,
                AmountWagered = (int)toWinAmount,
                Picks = betPicks,
                RiskOrWinType = RiskOrWinType.ToWin,
                WagerType = WagerType.Teaser,
                NumberOfTeams = bet.TeaserLegs,
                TeaserOdds =
                [
                    new()
                    {
                        NumberTeams = bet.TeaserLegs,
                        PayOut = payOutOddPrice
                    }
                ],
                // Setting up Wager configs
                UseDecimals = _wagerTypesStore.UseDecimals,
                RoundType = _wagerTypesStore.RoundType
            };

            var calculateResult = BetCalc.TeaserBetCalc(teaserBet);
            result.Risk = (decimal)calculateResult.MaxRisking;
            result.Win = (decimal)calculateResult.MaxTowin;

            result.Bet.RiskAmount = result.Risk;
            result.Bet.ToWinAmount = result.Win;

            return result;
        }
        catch (Exception e)
        {
            // Errors here are tagged with the Win side, matching the amount the user entered.
            result.AddError(BetCalculationError.DefaultErrors.GeneralError(e, BetCalculationErrorSide.Win));
            return result;
        }
    }
}
