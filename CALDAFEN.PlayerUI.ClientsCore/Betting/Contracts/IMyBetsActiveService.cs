/*
 * Contract keeping a player's open bets and loading them, plus paged open lottos, by user id, with
 * NotifyChange and OpenBetsChanged for change signalling.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts {
    public interface IMyBetsActiveService {
        List<OpenBet> OpenBets { get; set; }
        Task<List<OpenBet>> LoadOpenBets(int userId);
        Task<PlayerOpenBetsLotto> LoadOpenLottos(int userId, int page = 0, int itemsPerPage = 50);
        void NotifyChange();

        event EventHandler OpenBetsChanged;
    }
}
