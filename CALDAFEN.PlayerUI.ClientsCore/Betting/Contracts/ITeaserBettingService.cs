/*
 * Declares a disposable store of Bet items with an optional main TeaserBet, and events for added
 * bets, removed bets, general list changes and changes to the main teaser.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;

public interface ITeaserBettingService : IDisposable
{
    List<Bet> Bets { get; set; }
    TeaserBet? MainTeaser { get; set; }
    event EventHandler<Bet>? BetAdded;
    event EventHandler<Bet>? BetRemoved;
    event EventHandler? BetsChanged;
    event EventHandler<TeaserBet>? MainTeaserBetChanged;
    Bet AddBet(Bet bet);
    /// <summary>
    /// Odd is namespace-qualified here because this file imports only Betting.Models.
    /// </summary>
    Bet CreateBet(Events.Models.Odd odd);
    bool RemoveBet(Bet bet);
    void RemoveBets(IEnumerable<Bet> bets);
    bool ClearBets();
    void NotifyBetsChanged();
}
