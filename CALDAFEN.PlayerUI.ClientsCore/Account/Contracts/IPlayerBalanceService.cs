/*
 * Contract for reading a player's balance by id, where bypassCache asks for fresh data, for
 * storing one through SetBalance, and for announcing updates through PlayerBalanceUpdated.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
public interface IPlayerBalanceService {
    event EventHandler<PlayerBalance> PlayerBalanceUpdated;

    Task<PlayerBalance> GetBalanceAsync(int playerId, bool bypassCache = false, CancellationToken cancellationToken = default);
    void SetBalance(PlayerBalance balance);
}
