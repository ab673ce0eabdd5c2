/*
 * Base contract for services that hold bets: a settable bet list, bulk removal, and a change
 * event.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts {
    public interface IBetManagementService {
        List<Bet> Bets { get; set; }
        void RemoveBets(IEnumerable<Bet> bets);
        event EventHandler BetsChanged;
    }
}
