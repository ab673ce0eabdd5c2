/*
 * Contract for computing a bet's risk from a target win and its win from a risk. Its default
 * totals sum RiskAmount or ToWinAmount over the bets whose HasError is false.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;

public interface IBetCalculation<TBet> where TBet : Bet
{
    BetCalculationResult<TBet> CalculateRiskAmount(TBet bet, decimal toWinAmount);
    
    BetCalculationResult<TBet> CalculateToWinAmount(TBet bet, decimal riskAmount);

    public decimal? GetTotalRisk(List<TBet> bets) => bets.Where(bet => !bet.HasError).Sum(bet => bet.RiskAmount);

    public decimal? GetTotalToWin(List<TBet> bets) => bets.Where(bet => !bet.HasError).Sum(bet => bet.ToWinAmount);
}
