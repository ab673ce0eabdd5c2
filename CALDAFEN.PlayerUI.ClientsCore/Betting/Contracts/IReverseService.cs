/*
 * Declares a service that keeps selected odds in IfBetOdds and built IfBet entries in ReverseBets,
 * turns an Odd into an IfBet through CreateBet and AddBet, and raises events when the odds or the
 * bets change. Implementers must also be disposable and carry the IBetManagementService members.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;

public interface IReverseService : IBetManagementService, IDisposable
{
    List<Odd> IfBetOdds { get; set; }
    event EventHandler<List<Odd>>? IfBetOddsChanged;
    bool AddIfBetItem(Odd odd);
    bool RemoveIfBetItem(Odd odd);
    event EventHandler<IfBet>? BetAdded;
    event EventHandler<IfBet>? BetRemoved;
    IfBet AddBet(IfBet bet);
    IfBet CreateBet(Odd odd);
    void RemoveBet(Odd odd);
    bool IsLimited(Odd odd);
    void NotifyBetsChanged();
    void SetIfBetType(int type);
    int? TypeIfBetSelected { get; set; }
    int? MaxNumberOfStraights { get; }
    public List<IfBet> ReverseBets { get; set; }
    bool SelectBuyPoints();
}
