/*
 * Adds fill-open bets tied to a selected open bet to bet management, with manual change
 * notification and events for fill-open changes and clearing.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
public interface IBetslipFillOpenService : IBetManagementService {
    List<FillOpenBet> FillOpenBets { get; set; }
    OpenBet SelectedOpenBet { get; set; }

    void NotifyBetsChanged();

    event EventHandler FillOpenBetsChanged;
    event EventHandler Cleared;
}
