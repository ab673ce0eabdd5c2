/*
 * If-bet contract that keeps a list of Odds and the IfBet objects built from them. It also holds
 * an optional selected if-bet type and a maximum straight count, with events for odd and bet
 * changes.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
public interface IIfBetService : IBetManagementService, IDisposable {
    List<Odd> IfBetOdds { get; set; }
    event EventHandler<List<Odd>> IfBetOddsChanged; 

    bool AddIfBetItem(Odd odd);
    bool RemoveIfBetItem(Odd odd);

    event EventHandler<IfBet> BetAdded;
    event EventHandler<IfBet> BetRemoved;

    IfBet AddBet(IfBet bet);
    IfBet CreateBet(Odd odd);
    void RemoveBet(Odd odd);
    bool IsLimited(Odd odd);
    void NotifyBetsChanged();
    void SetIfBetType(int type);
    int? TypeIfBetSelected { get; set; }
    int? MaxNumberOfStraights { get; }
    /// <summary>
    /// SwapIndexBet exchanges the entries at two indices.
    /// </summary>
    void SwapIndexBet(int sourceIndex, int targetIndex);

    bool SelectBuyPoints();
}
