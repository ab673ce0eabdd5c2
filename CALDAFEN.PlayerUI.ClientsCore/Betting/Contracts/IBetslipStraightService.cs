/*
 * Disposable straight-bet betslip contract. It holds straight bets and a main parlay, and can add
 * bets, create one from an Odd, or remove them. It raises events for added, removed and changed
 * bets and for changes to the main parlay.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
public interface IBetslipStraightService : IBetManagementService, IDisposable {
    List<StraightBet> StraightBets { get; set; }
    ParlayBet MainParlay { get; set; }

    event EventHandler<StraightBet> BetAdded;
    event EventHandler<StraightBet> BetRemoved;
    event EventHandler<ParlayBet> MainParlayBetChanged;
    event EventHandler<StraightBet> BetChanged;

    StraightBet AddBet(StraightBet bet);
    StraightBet CreateBet(Odd odd);
    bool RemoveBet(Bet bet);
    void NotifyBetsChanged(bool requestSave);
    bool StraightBetWithBuyPoints();
}
