/*
 * Computes a parlay's payout by turning the bet's main odd and each extra leg into picks, then
 * choosing payout tables and limits. For live bets these come from the player's live profile;
 * otherwise they come from the wager type store. It fills a Parlay object and passes it to
 * BetCalc.ParlayBetCalc. The returned to-win and risk figures go into the result and back onto the
 * bet. Only a null bet throws; a null library result or any exception becomes a risk-side error on
 * the returned result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.Wagering.BetCalculation.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services.Calculation;

public class ParlayBetCalculation : IBetCalculation<ParlayBet>
{
    private readonly IWagerTypesStore _wagerTypesStore;
    private readonly IUserService      _userService;
    public ParlayBetCalculation(IWagerTypesStore wagerTypesStore, IUserService userService)
    {
        _wagerTypesStore = wagerTypesStore;
        _userService      = userService;
    }

    public BetCalculationResult<ParlayBet> CalculateToWinAmount(ParlayBet bet, decimal riskAmount)
    {
        ArgumentNullException.ThrowIfNull(bet, nameof(bet));

        var result = new BetCalculationResult<ParlayBet>
        {
            Bet = bet
        };

        try
        {
            // The main odd is always the first pick and the ParlayOdds legs follow it. A leg uses
            // its bought-points price only when BuyPointsParlay exists and its Points is not zero;
            // otherwise it uses its own Price cast to int.
            var picks =  new List<Pick>(1)
            {
                new Pick
                {
                    Price      =  bet.Odd.BuyPointsParlay is not null 
                        && bet.Odd.BuyPointsParlay?.Points != 0f ? bet.Odd.BuyPointsParlay.NewPrice : (int)bet.Odd.Price!,
                    IdSport    = bet.Odd.DSpId ?? "",
                    Side       = bet.Odd.Side,
                    MarketType = bet.Odd.Market.Type,
                }
            };

            foreach (var item in bet.ParlayOdds)
            {
                picks.Add(new Pick
                {
                    Price      = item.BuyPointsParlay is not null
                                 && item.BuyPointsParlay?.Points != 0f
                        ? item.BuyPointsParlay.NewPrice
                        : (int)item.Price!,
                    IdSport    = item.DSpId ?? "",
                    Side       = item.Side,
                    MarketType = item.Market.Type,
                });
            }

            var playerLiveProfile = _wagerTypesStore.PlayerLiveProfile;

            // Keeps the tables whose NumTeams is no more than the picks plus open spots, in
            // ascending order, so Last() is the largest table that fits. For example, 3 picks and
            // 1 open spot allow tables up to 4 teams. If nothing fits, the later Last() calls
            // throw on the non-live path, and the catch reports that as an error.
            var wagerTypes = _wagerTypesStore[bet.Odd.DSpId, bet.WagerType]
                .Where(p => p.NumTeams <= picks.Count + bet.OpenSpots)
                .OrderBy(p => p.NumTeams)
                .ToList();

            // Create ParlayOdds 
            var parlayOdds = new List<ParlayOdd>();


            // A live bet gets one payout entry for its ParlayLegs: ParlayMaxPayOutByOdds times the
            // user's AmountPerUnit, with each missing value taken as 0. For example, 5 times 10
            // gives 50.
            if (bet.IsLive)
            {
                parlayOdds.Add(new ParlayOdd
                {
                    NumberTeams = bet.ParlayLegs,
                    PayOuts = (double)(playerLiveProfile?.ParlayMaxPayOutByOdds ?? 0) * (double)(_userService.User?.Metadata?.AmountPerUnit ?? 0m)


                });
            }
            else
            {
                foreach (var betType in wagerTypes)
                {
                    parlayOdds.Add(new ParlayOdd
                    {
                        NumberTeams = betType.NumTeams,
                        PayOuts = (double)betType.PayOuts
                    });
                }
            }


            // The two anonymous shapes differ in their member types, so the value is dynamic and
            // the Parlay assignments below are bound at run time. The live branch throws if no
            // wager type matches bet.WagerType, and it fixes MaxPayOut at 0. The non-live branch
            // reads every limit from the largest fitting table and replaces a MaxPayout of 0 with
            // double.MaxValue.
            dynamic wagerTypeInfo = bet.IsLive ?
                new
                {
                    LowerUseDefault = _wagerTypesStore.WagerTypes?.First(wt => wt.WagerTypes == bet.WagerType)
                        .PLLowerUseDefault!.Value,
                    FormulaType             = (ParlayFormulaType)(_wagerTypesStore.WagerTypes?.First(wt => wt.WagerTypes == bet.WagerType).ParlayFormula ?? 0),
                    DefaultPrice            = _wagerTypesStore.WagerTypes?.First(wt => wt.WagerTypes == bet.WagerType).OddsDefault,
                    FreePlayMaxPayout       = (double)(playerLiveProfile?.ParlayMaxPayOutByOdds ?? 0) * (double)(_userService.User?.Metadata?.AmountPerUnit ?? 0m),
                    MaxPayOut               = 0,
                    MaxWin                  = ((double?)playerLiveProfile?.ParlayMaxPayOut) * (double)(_userService.User?.Metadata?.AmountPerUnit ?? 0m)
                }
                :
                new
                {
                    LowerUseDefault         = wagerTypes.Last().PLLowerUseDefault,
                    FormulaType             = (ParlayFormulaType)wagerTypes.Last().ParlayFormula!.Value,
                    DefaultPrice            = wagerTypes.Last().OddsDefault,
                    FreePlayMaxPayout       = (double)wagerTypes.Last().FPMaxPayout,
                    MaxPayOut               = wagerTypes.Last().MaxPayout == 0 ? double.MaxValue : wagerTypes.Last().MaxPayout,
                    MaxWin                  = (double)wagerTypes.Last().MaxPayoutLimit!.Value
                };
                


            // Fill Parlay Object

        
                Parlay parlay = new()
                {
                    FreePlay = bet.FreePlay,
                    FreePlayMaxPayout = wagerTypeInfo.FreePlayMaxPayout,
                    AmountWagered = (int)riskAmount,
                    OpenSpots = bet.OpenSpots,
                    MaxPayOut = wagerTypeInfo.MaxPayOut,
                    LowerUseDefault = wagerTypeInfo.LowerUseDefault,
                    Picks = picks,
                    WagerType = bet.WagerType,
                    MaxWin = wagerTypeInfo.MaxWin,
                    FormulaType = wagerTypeInfo.FormulaType,
                    ParlayOdds = parlayOdds,
                    UseDecimals = _wagerTypesStore.UseDecimals,
                    RoundType = _wagerTypesStore.RoundType,
                    BasicSports = _userService?.User?.Metadata?.SportBasics.Select(x => new BasicSport { IdSport = x.SportId, IsBasicSport = x.BasicSport }).ToList()
                                  ?? new List<BasicSport>(),
                    ExtraJuice = bet.IsLive ? 0 : wagerTypes.Last().ExtraJuice,
                    BookUseTrueOdds = _userService?.User?.Metadata?.UseTrueOdds ?? false,
                    ProfileTrueOddsOptions   = _userService?.User?.Metadata?.PlTrueOddsOption ?? false,
                    DefaultPrice = wagerTypeInfo.DefaultPrice,
                };
               
                // AmountWagered was set to riskAmount truncated to an int, so 25.75 is sent as 25.
                // ExtraJuice is 0 for live bets, and BasicSports is an empty list when the user
                // metadata is missing.
                var parlayObject = CALDAFEN.Wagering.BetCalculation.BetCalc.ParlayBetCalc(parlay);

                if (parlayObject == null) 
                {
                    result.AddError(BetCalculationError.DefaultErrors
                        .GeneralError("An error occurred in the calculation library that throws an null result.", [], BetCalculationErrorSide.Risk));

                    return result;
                }

                // Risk keeps the requested amount, while Bet.RiskAmount takes the library's
                // MaxRisking, so the two can differ.
                result.Risk  = riskAmount;
                result.Win = (decimal)parlayObject.MaxTowin;
                result.Bet.ToWinAmount = result.Win;
                result.Bet.RiskAmount = (decimal)parlayObject.MaxRisking;

                return result;
        }

        catch (Exception e)
        {
            // The exception is caught here, so callers must check the result's errors instead of
            // relying on a throw.
            result.AddError(BetCalculationError.DefaultErrors
                .GeneralError(e, BetCalculationErrorSide.Risk));
            return result;
        }
    }

    public BetCalculationResult<ParlayBet> CalculateRiskAmount(ParlayBet bet, decimal toWinAmount)
    {
        // Passes toWinAmount as the riskAmount argument of the same calculation, so both entry
        // points share one code path.
        return CalculateToWinAmount(bet, toWinAmount);
    }
}
