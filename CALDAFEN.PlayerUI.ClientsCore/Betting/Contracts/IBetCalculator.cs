/*
 * Contract for bet amount math on any Bet subtype: to-win from a risk, risk from a win, a full
 * result for one bet, and nullable totals across a list.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
public interface IBetCalculator {
    BetCalculationResult<TBet> CalculateToWin<TBet>(TBet bet, decimal riskAmount) where TBet : Bet;
    BetCalculationResult<TBet> CalculateRisk<TBet>(TBet bet, decimal winAmount) where TBet : Bet;
    BetCalculationResult<TBet> CalculateBet<TBet>(TBet bet) where TBet : Bet;
    decimal? GetTotalRisk<TBet>(List<TBet> bets) where TBet : Bet;
    decimal? GetTotalToWin<TBet>(List<TBet> bets) where TBet : Bet;
}
