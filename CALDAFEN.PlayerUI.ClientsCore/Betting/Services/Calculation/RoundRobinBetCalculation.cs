/*
 * Computes a round robin's to-win and risk amounts. It turns the bet's main odd and its parlay
 * odds into calculation-library picks and hands them, with parlay limits, to
 * BetCalc.RoundRobinBetCalc. Limits come from the parlay wager types of the main odd's sport,
 * narrowed to those with no more teams than the bet's combination size. The largest of these
 * supplies the payout, free-play and formula settings, and the maximum-risk check. User metadata
 * adds basic-sport flags and true-odds options, results are written back onto the bet, and any
 * exception is returned as an error on the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;
using CALDAFEN.Wagering.BetCalculation;
using CALDAFEN.Wagering.BetCalculation.Models;
using Pick = CALDAFEN.Wagering.BetCalculation.Models.Pick;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services.Calculation
{
    public class RoundRobinBetCalculation : IBetCalculation<RoundRobinBet>
    {
        private readonly IWagerTypesStore _wagerTypesStore;
        private readonly IUserService _userService;

        public RoundRobinBetCalculation(IWagerTypesStore wagerTypesStore, IUserService userService)
        {
            this._wagerTypesStore = wagerTypesStore;
            _userService = userService;
        }
        public BetCalculationResult<RoundRobinBet> CalculateToWinAmount(RoundRobinBet bet, decimal riskAmount)
        {
            ArgumentNullException.ThrowIfNull(bet, nameof(bet));
            BetCalculationResult<RoundRobinBet> result = new() { Bet = bet };
            try
            {

                // The main odd is the first pick. A bought-points price is used only when a
                // buy-points parlay is set with nonzero points. Otherwise Price must have a value,
                // or the null-forgiving read throws into the catch.
                List<Pick> picks = [new Pick()
                {
                    Price = bet.Odd.BuyPointsParlay is not null && bet.Odd.BuyPointsParlay.Points != 0 ? bet.Odd.BuyPointsParlay.NewPrice : bet.Odd.Price!.Value,
                    IdSport = bet.Odd.DSpId,
                    Side = bet.Odd.Side,
                    MarketType = bet.Odd.Market.Type
                }];

                // Each parlay leg follows the same price rule, so the picks keep bet order after
                // the main odd.
                foreach (var item in bet.ParlayOdds)
                {
                    picks.Add(new Pick()
                    {
                        Price = item.BuyPointsParlay is not null && item.BuyPointsParlay.Points != 0 ? item.BuyPointsParlay.NewPrice : item.Price!.Value,
                        IdSport = item.DSpId,
                        Side = item.Side,
                        MarketType = item.Market.Type
                    });
                }

                // Sorting ascending by team count makes Last() the largest allowed size. For
                // example, with 2-, 3- and 4-team types and RoundRobinCombinations of 3, the list
                // holds the 2- and 3-team types and Last() is the 3-team type. An empty list makes
                // Last() throw, which the catch reports.
                var wagerTypes = _wagerTypesStore[bet.Odd.DSpId, CWagerType.PARLAY].Where(p => p.NumTeams <= bet.RoundRobinCombinations).OrderBy(p => p.NumTeams).ToList();
                var parlayOdds = new List<ParlayOdd>();
                foreach (var wagerType in wagerTypes)
                {
                    parlayOdds.Add(new ParlayOdd()
                    {
                        NumberTeams = wagerType.NumTeams,
                        PayOuts = (double)wagerType.PayOuts,
                    });
                }

                var parlayLowerUseDefault = wagerTypes.Last().PLLowerUseDefault!.Value;

                // A MaxPayout of 0 is read as no cap and becomes double.MaxValue. AmountWagered
                // truncates the risk to whole units, so 25.75 is sent as 25. With no user or
                // metadata, BasicSports is an empty list and both true-odds flags are false.
                var roundRobin = new RoundRobin()
                {
                    FreePlay = bet.FreePlay,
                    FreePlayMaxPayout = (double)wagerTypes.Last().FPMaxPayout,
                    ParlayMaxPayOut = wagerTypes.Last().MaxPayout == 0 ? double.MaxValue : wagerTypes.Last().MaxPayout,
                    AmountWagered = (int)riskAmount,
                    ParlayLowerUseDefault = parlayLowerUseDefault,
                    Picks = picks,
                    WagerType = bet.WagerType,
                    ParlayMaxWin = (double)wagerTypes.Last().MaxPayoutLimit!.Value,
                    TotalTeamsInCombinationParlays = bet.RoundRobinCombinations,
                    ParlayFormulaType = (Wagering.BetCalculation.Models.ParlayFormulaType)wagerTypes.Last().ParlayFormula!.Value,
                    ParlayOdds = parlayOdds,
                    UseDecimals = _wagerTypesStore.UseDecimals,
                    RoundType = _wagerTypesStore.RoundType,
                    BasicSports = _userService?.User?.Metadata?.SportBasics.Select(x => new BasicSport
                    {
                        IdSport = x.SportId,
                        IsBasicSport = x.BasicSport
                    }).ToList() ?? [],

                    ParlayExtraJuice = wagerTypes.Last().ExtraJuice,
                    ParlayBookUseTrueOdds = _userService?.User?.Metadata?.UseTrueOdds ?? false,
                    ParlayProfileTrueOddsOptions = _userService?.User?.Metadata?.PlTrueOddsOption ?? false
                };

                var calc = BetCalc.RoundRobinBetCalc(roundRobin);

                // The result's Risk keeps the caller's input, while the bet's RiskAmount takes the
                // library's MaxRisking, which is the value the limit check below compares.
                result.Win = (decimal)calc.MaxTowin;
                result.Risk = riskAmount;
                result.Bet.ToWinAmount = result.Win;
                result.Bet.RiskAmount = (decimal)calc.MaxRisking;

                if (!result.Bet.IsLive && result.Bet?.WagerType is not null && result.Bet.WagerType == CWagerType.ROUNDROBIN)
                {
                    var roundRobinBet = result.Bet;
                    // Repeats the same filtered, sorted query to read the largest type's MaxRisk.
                    // When MaxRisk is null, the comparison is false and no error is added.
                    var maxRisk = _wagerTypesStore[roundRobinBet.Odd.DSpId, CWagerType.PARLAY].Where(p => p.NumTeams <= roundRobinBet.RoundRobinCombinations).OrderBy(p => p.NumTeams).ToList()?.Last()?.MaxRisk;

                    if (roundRobinBet.RiskAmount > maxRisk)
                    {
                        result.AddError(BetCalculationError.DefaultErrors.MaxRiskRoundRobin(maxRisk!.Value, BetCalculationErrorSide.Risk));
                        return result;
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // Errors from any step, such as an empty wager-type list or a missing price, are
                // tagged to the risk side, and the partly filled result is returned.
                result.AddError(BetCalculationError.DefaultErrors.GeneralError(ex, BetCalculationErrorSide.Risk));
                return result;
            }
        }

        public BetCalculationResult<RoundRobinBet> CalculateRiskAmount(RoundRobinBet bet, decimal toWinAmount)
        {
            // Passes the to-win figure in as the risk amount, so both directions run the same
            // calculation.
            return CalculateToWinAmount(bet, toWinAmount);
        }
    }
}
