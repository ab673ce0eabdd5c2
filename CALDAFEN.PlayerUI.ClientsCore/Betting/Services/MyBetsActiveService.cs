/*
 * Caches the player's open bets and fetches them again only when a flag is set: the flag starts
 * set, is cleared when a fetch begins, and is set again by BetsPlaced or by a failed fetch. While
 * it is cleared, LoadOpenBets returns the cached list whatever userId is passed. Open lotto bets
 * are fetched page by page on every call, with no cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

#nullable enable
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services
{
  public class MyBetsActiveService : IMyBetsActiveService
  {
    private readonly IPlayerHistoryService _playerHistoryService;
    private readonly IBettingService _bettingService;
    private bool _reloadOpenBets = true;

    public event EventHandler OpenBetsChanged = (a, b) => {};

    public List<OpenBet> OpenBets { get; set; } = new List<OpenBet>();

    public MyBetsActiveService(
      IPlayerHistoryService playerHistoryService,
      IBettingService bettingService)
    {
      this._playerHistoryService = playerHistoryService;
      this._bettingService = bettingService;
      this._bettingService.BetsPlaced += this.BettingService_BetsPlaced;
    }

    private void BettingService_BetsPlaced(object? sender, Guid[] e)
    {
      this._reloadOpenBets = true;
    }

    public async Task<List<OpenBet>> LoadOpenBets(int userId)
    {
      if (!this._reloadOpenBets)
        return this.OpenBets;
      // Cleared before the fetch, so bets placed while it is awaited set it again.
      this._reloadOpenBets = false;
      List<OpenBet> openBetList;
      try
      {
        openBetList = await this._playerHistoryService.GetPlayerOpenBets(userId);
      }
      catch
      {
        // A failed fetch sets the flag again, so the next call tries again.
        this._reloadOpenBets = true;
        throw;
      }
      this.OpenBets = openBetList ?? new List<OpenBet>();
      // Newest ticket number first; bets with the same ticket number are ordered by placed date,
      // newest first.
      this.OpenBets = this.OpenBets.OrderByDescending(bet => bet.TicketNumber).ThenByDescending(bet => bet.PlacedDate).ToList();
      return this.OpenBets;
    }

    public async Task<PlayerOpenBetsLotto> LoadOpenLottos(
      int userId,
      int page = 0,
      int itemsPerPage = 50)
    {
      PlayerOpenBetsLotto openBetsLotto = await this._playerHistoryService.GetPlayerOpenLottos(userId, page, itemsPerPage);
      // Orders the fetched page by placed date, newest first. The sort covers only that page, not
      // the whole history.
      openBetsLotto.OpenBetsLotto = (from bet in openBetsLotto.OpenBetsLotto
        orderby bet.PlacedDate descending
        select bet).ToList();
      return openBetsLotto;
    }

    /// <summary>
    /// The event starts out with an empty handler, so raising it with no subscribers does not
    /// throw.
    /// </summary>
    public void NotifyChange() => this.OpenBetsChanged(this, EventArgs.Empty);
  }
}
