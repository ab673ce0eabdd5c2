/*
 * Contract for a user's bet history and open bets. History can be read by date range alone or by
 * date range with paging, and open lotto entries are paged as well.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Contracts
{
    public interface IPlayerHistoryService
    {
        Task<PlayerHistoryBet> GetAsync(int userId, string fromDate = "", string toDate = "", CancellationToken cancellationToken = default);
        /// <summary>
        /// The paged overload starts at page 0 with 50 items per page; the open-lotto call uses the
        /// same defaults.
        /// </summary>
        Task<PlayerHistoryBet> GetAsync(int userId, string fromDate = "", string toDate = "", int page = 0, int itemsPerPage = 50, CancellationToken cancellationToken = default);
        Task<List<OpenBet>> GetOpenBetsWithOpenSpotsAsync(int userId, CancellationToken cancellationToken = default);
        Task<List<OpenBet>> GetPlayerOpenBets(int userId, CancellationToken cancellationToken = default);
        Task<PlayerOpenBetsLotto> GetPlayerOpenLottos(int userId, int page = 0, int itemsPerPage = 50, CancellationToken cancellationToken = default);
    }
}
