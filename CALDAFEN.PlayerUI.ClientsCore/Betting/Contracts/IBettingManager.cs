/*
 * Disposable contract for placing a set of bets under a generic Scope type parameter. It offers
 * async checks for eligibility, totals and valid count, plus a change event.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
public interface IBettingManager<Scope> : IDisposable {
    List<Bet> GetBets();
    Task DoBetAsync();
    event EventHandler ValidBetsChanged;
    Task<bool> CanBetAsync();
    Task<decimal?> GetTotalWagerAsync();
    Task<decimal?> GetTotalToWinAsync();
    Task<int> GetValidBetsCountAsync();
    bool IsFillOpen { get; }
}
