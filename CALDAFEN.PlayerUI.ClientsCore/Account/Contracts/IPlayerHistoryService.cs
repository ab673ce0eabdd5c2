/*
 * Contract for loading a player's open bets asynchronously: all of them, the subset with an open
 * play, and open lottos paged from page 0 with 50 items per page by default.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
public interface IPlayerHistoryService {
    Task<List<OpenBet>> GetOpenBetsWithOpenPlayAsync(int playerId, CancellationToken cancellationToken = default);
    Task<List<OpenBet>> GetPlayerOpenBets(int userId, CancellationToken cancellationToken = default);
    Task<PlayerOpenBetsLotto> GetPlayerOpenLottos(int userId, int page = 0, int itemsPerPage = 50, CancellationToken cancellationToken = default);
}
