/*
 * Computes a straight bet's risk and to-win pair through BetCalc.StraightBetCalc, in either
 * direction. Both methods build a single-pick Wager from the bet's price, its free-play setting
 * and the store's rounding options. Each takes the last line the library returns and copies its
 * Risk and Win onto both the result and the bet. The two methods differ only in the pick's
 * RiskOrWinType, the amount sent as AmountWagered and the side errors are tagged with. Failures,
 * including an empty library response, come back as errors on the result instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.Wagering.BetCalculation;
using CALDAFEN.Wagering.BetCalculation.Models;
using Pick = CALDAFEN.Wagering.BetCalculation.Models.Pick;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services.Calculation
{
    public class StraightBetCalculation : IBetCalculation<StraightBet>
    {
        private readonly IWagerTypesStore _wagerTypesStore;

        public StraightBetCalculation(IWagerTypesStore wagerTypesStore)
        {
            this._wagerTypesStore = wagerTypesStore;
        }
        public BetCalculationResult<StraightBet> CalculateToWinAmount(StraightBet bet, decimal riskAmount)
        {
            ArgumentNullException.ThrowIfNull(bet, nameof(bet));
            BetCalculationResult<StraightBet> result = new() { Bet = bet };

            try
            {
                // The wager type, matched by id, is read only for its free-play maximum payout,
                // and live bets use 0 instead. If no type matches on a non-live bet, reading
                // FPMaxPayout throws and the catch reports it.
                var wagerType = _wagerTypesStore?.WagerTypes?.Where(p => p.WagerTypeId == bet.WagerTypeId).FirstOrDefault();
                // AmountWagered truncates to whole units, so a risk of 10.99 is sent as 10.
                var wager = new Wager()
                {
                    AmountWagered = (int)riskAmount,
                    FreePlay = bet.FreePlay,
                    FreePlayMaxPayout = bet.IsLive ? 0 : (double)wagerType.FPMaxPayout
                };

                List<Pick> picks = [
                    new Pick()
                        {
                            // Bought points replace the price only when they are set with nonzero
                            // points. Otherwise Price must have a value, or the read throws into
                            // the catch. In this risk-to-win direction, the pick is marked TO_WIN.
                            Price = bet.Odd.BuyPoints is not null && bet.Odd.BuyPoints.Points != 0 ? bet.Odd.BuyPoints.NewPrice : bet.Odd.Price!.Value,
                            RiskOrWinType = Wagering.BetCalculation.Models.RiskOrWinType.TO_WIN,
                        }];

                wager.Picks = picks;
                wager.WagerType = Wagering.BetCalculation.Models.WagerType.STRAIGHTBET;
                wager.UseDecimals = _wagerTypesStore.UseDecimals;
                wager.RoundType = _wagerTypesStore.RoundType;

                // The library returns a sequence of lines and only the last is used. An empty
                // sequence gives null, which is handled below.
                LineCalculated? calc = BetCalc.StraightBetCalc(wager).LastOrDefault();

                if (calc is null)
                {
                    result.AddError(BetCalculationError.DefaultErrors.GeneralError("An error occurred in the calculation library that throws an null result.", [], BetCalculationErrorSide.Risk));
                    return result;
                }

                // Both amounts come from the library line, not the input, and are copied onto the
                // bet so that the bet and the result agree.
                result.Risk = (decimal)calc.Risk;
                result.Win = (decimal)calc.Win;

                result.Bet.RiskAmount = result.Risk;
                result.Bet.ToWinAmount = result.Win;

                return result;
            }
            catch (Exception ex)
            {
                result.AddError(BetCalculationError.DefaultErrors.GeneralError(ex, BetCalculationErrorSide.Risk));
                return result;
            }
        }

        public BetCalculationResult<StraightBet> CalculateRiskAmount(StraightBet bet, decimal toWinAmount)
        {
            ArgumentNullException.ThrowIfNull(bet, nameof(bet));
            BetCalculationResult<StraightBet> result = new() { Bet = bet };

            try
            {
                // Mirrors CalculateToWinAmount, except that the to-win figure goes in as
                // AmountWagered and the pick is marked TO_RISK.
                var wagerType = _wagerTypesStore.WagerTypes?.Where(p => p.WagerTypeId == bet.WagerTypeId).FirstOrDefault();

                var wager = new Wager()
                {
                    FreePlay = bet.FreePlay,
                    FreePlayMaxPayout = bet.IsLive ? 0 : (double)wagerType.FPMaxPayout,
                    AmountWagered = (int)toWinAmount
                };

                List<Pick> picks = [
                    new Pick()
                        {
                            Price = bet.Odd.BuyPoints is not null && bet.Odd.BuyPoints.Points != 0 ? bet.Odd.BuyPoints.NewPrice : bet.Odd.Price!.Value,
                            RiskOrWinType = Wagering.BetCalculation.Models.RiskOrWinType.TO_RISK,
                        }];

                wager.Picks = picks;
                wager.WagerType = Wagering.BetCalculation.Models.WagerType.STRAIGHTBET;
                wager.UseDecimals = _wagerTypesStore.UseDecimals;
                wager.RoundType = _wagerTypesStore.RoundType;

                LineCalculated? calc = BetCalc.StraightBetCalc(wager).LastOrDefault();

                if (calc is null)
                {
                    // Errors in this method are tagged to the win side, the amount it received.
                    result.AddError(BetCalculationError.DefaultErrors.GeneralError("An error occurred in the calculation library that throws an null result.", [], BetCalculationErrorSide.Win));
                    return result;
                }

                result.Risk = (decimal)calc.Risk;
                result.Win = (decimal)calc.Win;


                // Writes through the bet parameter, which is the same object the result holds.
                bet.RiskAmount = result.Risk;
                bet.ToWinAmount = result.Win;

                return result;
            }
            catch (Exception ex)
            {
                result.AddError(BetCalculationError.DefaultErrors.GeneralError(ex, BetCalculationErrorSide.Win));
                return result;
            }
        }
    }
}
