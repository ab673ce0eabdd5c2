/*
 * Keeps two lists in step with the odd movement service: IfBetOdds, the odds that can be chosen
 * for an if-bet, and Bets, one IfBet per pushed odd. The constructor seeds both from PushedOdds
 * and subscribes to five movement events, and Dispose unsubscribes the same five. Every odd must
 * pass three filters before it is used: it is not a handicap line, its game type is not limited,
 * and it does not clash side-to-side with an odd already chosen. CreateBet pushes the bet's odd to
 * the movement service, and the RemoveBet overloads pull it, so both sides hold the same odds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Services.ParlayCriteria;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;
using MarketType = CALDAFEN.PlayerUI.ClientsCore.Events.Enums.MarketType;

#nullable enable
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services
{
  public class IfBetService : IIfBetService, IBetManagementService, IDisposable
  {
    private readonly IOddMovementService _oddMovementService;
    private readonly IUserService _userService;
    private readonly IGameTypesStore _gameTypesStore;
    private readonly IWagerTypesStore _wagerTypesStore;

    /// <summary>
    /// Pairs of market types that clash when both are taken on the same fixture: Spread and
    /// Moneyline pair with each other, and every other type listed pairs with itself.
    /// </summary>
    private readonly Dictionary<MarketType, MarketType> _oppositeMarkets = new Dictionary<MarketType, MarketType>()
    {
      { MarketType.Spread, MarketType.Moneyline },
      { MarketType.Moneyline, MarketType.Spread },
      { MarketType.OverUnder, MarketType.OverUnder },
      { MarketType.MultiWayHeadToHead, MarketType.MultiWayHeadToHead },
      { MarketType.AwayTeamTotal, MarketType.AwayTeamTotal },
      { MarketType.Undefined, MarketType.Undefined }
    };

    public event EventHandler<List<Odd>> IfBetOddsChanged = (s, a) => {};

    public event EventHandler<IfBet> BetAdded = (s, a) => {};

    public event EventHandler<IfBet> BetRemoved = (s, a) => {};

    public event EventHandler BetsChanged = (s, a) => {};

    public List<Odd> IfBetOdds { get; set; } = new List<Odd>();

    public List<IfBet> Bets { get; set; } = new List<IfBet>();

    public int? TypeIfBetSelected { get; set; }

    /// <summary>
    /// The getter returns a new list of the bets typed as Bet. The setter always empties Bets
    /// first, then refills only if every item is an IfBet, so a list with any other Bet leaves Bets
    /// empty.
    /// </summary>
    List<Bet> IBetManagementService.Bets
    {
      get => this.Bets.ToList<Bet>();
      set
      {
        this.Bets.Clear();
        if (!value.All(bet => bet is IfBet))
          return;
        this.Bets.AddRange(value.Cast<IfBet>());
      }
    }

    public int? MaxNumberOfStraights
    {
      get
      {
        int? maxPickNumbers = this._wagerTypesStore[CWagerType.IfWinOnly].FirstOrDefault()?.MaxPickNumbers;
        // A missing, zero or negative MaxPickNumbers for the IfWinOnly wager type falls back to 3.
        // Otherwise the store is read a second time for the value.
        if ((maxPickNumbers ?? 0) <= 0)
          return 3;
        return this._wagerTypesStore[CWagerType.IfWinOnly].FirstOrDefault()?.MaxPickNumbers;
      }
    }

    public IfBetService(
      IOddMovementService oddMovementService,
      IUserService userService,
      IGameTypesStore gameTypesStore,
      IWagerTypesStore wagerTypesStore)
    {
      this._userService = userService;
      this._gameTypesStore = gameTypesStore;
      this._wagerTypesStore = wagerTypesStore;
      this._oddMovementService = oddMovementService;
      this.InitializeIfBet();
      this._oddMovementService.OddPushed += this.OddMovementService_OddPushed;
      this._oddMovementService.OddPulled += this.OddMovementService_OddPulled;
      this._oddMovementService.OddsCleared += this.OddMovementService_OddsCleared;
      this._oddMovementService.OddsChanged += this.OddMovementService_OddsChanged;
      this._oddMovementService.PushedOddsUpdated += this.OddMovementService_PushedOddsUpdated;
    }

    private void OddMovementService_PushedOddsUpdated(object? sender, EventArgs e) => this.InitializeIfBet();

    /// <summary>
    /// Runs from the constructor and on each PushedOddsUpdated; AddPushedOdd skips odds already
    /// held, so running it again adds no duplicates.
    /// </summary>
    private void InitializeIfBet()
    {
      foreach (Odd pushedOdd in this._oddMovementService.PushedOdds)
        this.AddPushedOdd(pushedOdd);
    }

    /// <summary>
    /// The changed odds in the array are not read; subscribers get the current IfBetOdds list
    /// again.
    /// </summary>
    private void OddMovementService_OddsChanged(object? sender, Odd[] e)
    {
      this.IfBetOddsChanged?.Invoke(this, this.IfBetOdds);
    }

    /// <summary>
    /// Empties both lists; ClearBets also pulls all odds from the movement service, but raises
    /// BetsChanged only if there were bets.
    /// </summary>
    private void OddMovementService_OddsCleared(object? sender, EventArgs e)
    {
      this.IfBetOdds.Clear();
      this.ClearBets();
      this.IfBetOddsChanged?.Invoke(this, this.IfBetOdds);
    }

    private void OddMovementService_OddPulled(object? sender, Odd e)
    {
      this.RemoveIfBetFromOdd(e);
      // Only the first bet that matches is removed, and RemoveBet pulls its odd again.
      IfBet? fromOdd = this.Bets.FirstOrDefault(bet => bet.Odd?.Equals(e) == true);
      if (fromOdd == null)
        return;
      this.RemoveBet(fromOdd);
    }

    private void AddIfBetFromOdd(Odd odd)
    {
      // Live fixtures and odds already in the list are skipped after the shared filters, so
      // IfBetOddsChanged fires only when the list grows.
      if (NotHandicapLinesParlayCriteria.IsHandicap(odd) || this.IsLimited(odd) || this.IsSideToSide(odd))
        return;
      if (odd.Market?.Fixture?.IsLive == true)
        return;
      if (this.IfBetOdds.Contains(odd))
        return;
      this.IfBetOdds.Add(odd);
      this.IfBetOddsChanged?.Invoke(this, this.IfBetOdds);
    }

    private void OddMovementService_OddPushed(object? sender, Odd e) => this.AddPushedOdd(e);

    /// <summary>
    /// A live odd is kept out of IfBetOdds by AddIfBetFromOdd, but still gets a bet here. The check
    /// for an existing bet also covers CreateBet's own PushOdd, should that push come back as
    /// OddPushed.
    /// </summary>
    private void AddPushedOdd(Odd odd)
    {
      if (NotHandicapLinesParlayCriteria.IsHandicap(odd) || this.IsLimited(odd) || this.IsSideToSide(odd))
        return;
      this.AddIfBetFromOdd(odd);
      if (this.Bets.Any(bet => bet.Odd?.Equals(odd) == true))
        return;
      this.CreateBet(odd);
    }

    private void RemoveIfBetFromOdd(Odd odd)
    {
      if (!this.IfBetOdds.Contains(odd))
        return;
      this.IfBetOdds.Remove(odd);
      this.IfBetOddsChanged?.Invoke(this, this.IfBetOdds);
    }

    /// <summary>
    /// Returns true even when a filter rejected the odd or it was already listed.
    /// </summary>
    public bool AddIfBetItem(Odd odd)
    {
      this.AddIfBetFromOdd(odd);
      return true;
    }

    public bool RemoveIfBetItem(Odd odd)
    {
      this.RemoveIfBetFromOdd(odd);
      return true;
    }

    /// <summary>
    /// Unlike CreateBet, this adds the bet as given and pushes nothing to the movement service.
    /// </summary>
    public IfBet? AddBet(IfBet bet)
    {
      if (bet == null || this.Bets.Contains(bet))
        return null;
      this.Bets.Add(bet);
      this.BetAdded?.Invoke(this, bet);
      this.BetsChanged?.Invoke(this, EventArgs.Empty);
      return bet;
    }

    public IfBet? CreateBet(Odd odd)
    {
      if (odd == null || NotHandicapLinesParlayCriteria.IsHandicap(odd) || this.IsLimited(odd) || this.IsSideToSide(odd))
        return null;
      IfBet bet = new IfBet()
      {
        Odd = odd,
        Type = (IfBetType) this.TypeIfBetSelected.GetValueOrDefault((int) IfBetType.Undefined)
      };
      // Runs after Type is set, because the whole bet, type included, is passed in to get the
      // wager type id.
      bet.WagerTypeId = this._wagerTypesStore.GetWagerTypeIdForBet(bet);
      this.Bets.Add(bet);
      this.BetAdded?.Invoke(this, bet);
      this.BetsChanged?.Invoke(this, EventArgs.Empty);
      this._oddMovementService?.PushOdd(odd, true);
      return bet;
    }

    public bool RemoveBet(IfBet bet)
    {
      if (bet == null || !this.Bets.Contains(bet))
        return false;
      this.Bets.Remove(bet);
      this.BetRemoved?.Invoke(this, bet);
      this.BetsChanged?.Invoke(this, EventArgs.Empty);
      if (bet.Odd != null)
      {
        this._oddMovementService?.PullOdd(bet.Odd, true);
      }
      return true;
    }

    /// <summary>
    /// Raises no BetRemoved, and a single BetsChanged after the loop, whatever number of bets were
    /// given.
    /// </summary>
    public void RemoveBets(IEnumerable<IfBet> bets)
    {
      foreach (IfBet bet in bets)
      {
        this.Bets.Remove(bet);
        if (this._oddMovementService != null && bet.Odd != null)
          this._oddMovementService.PullOdd(bet.Odd, true);
      }
      this.BetsChanged?.Invoke(this, EventArgs.Empty);
    }

    public bool ClearBets()
    {
      if (this.Bets.Count == 0)
        return false;
      this.Bets.Clear();
      this.BetsChanged?.Invoke(this, EventArgs.Empty);
      this._oddMovementService?.PullAllOdds(true);
      return true;
    }

    /// <summary>
    /// For ReverseWin and ReverseAction, which are read from the first bet, every bet takes the
    /// first bet's wager, risk and to-win amounts; with a first wager of 20, all bets get 20. An
    /// empty list skips this and only raises BetsChanged.
    /// </summary>
    public void NotifyBetsChanged()
    {
      if (this.Bets?.FirstOrDefault()?.Type == IfBetType.ReverseWin || this.Bets?.FirstOrDefault()?.Type == IfBetType.ReverseAction)
      {
        foreach (IfBet bet in this.Bets)
        {
          bet.WagerAmount = this.Bets.FirstOrDefault()!.WagerAmount;
          bet.RiskAmount = this.Bets.FirstOrDefault()!.RiskAmount;
          bet.ToWinAmount = this.Bets.FirstOrDefault()!.ToWinAmount;
        }
      }
      this.BetsChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Setting the same type again does nothing; otherwise every current bet takes the new type.
    /// </summary>
    public void SetIfBetType(int type)
    {
      if (this.TypeIfBetSelected == type)
        return;
      this.TypeIfBetSelected = type;
      foreach (IfBet bet in this.Bets)
      {
        bet.Type = (IfBetType) this.TypeIfBetSelected.Value;
      }
    }

    public void Dispose()
    {
      if (this._oddMovementService == null)
        return;
      this._oddMovementService.OddPushed -= this.OddMovementService_OddPushed;
      this._oddMovementService.OddPulled -= this.OddMovementService_OddPulled;
      this._oddMovementService.OddsCleared -= this.OddMovementService_OddsCleared;
      this._oddMovementService.OddsChanged -= this.OddMovementService_OddsChanged;
      this._oddMovementService.PushedOddsUpdated -= this.OddMovementService_PushedOddsUpdated;
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Matches are gathered first and removed after the loop, since removing from a List while it
    /// is being enumerated throws. This overload raises no BetRemoved and pulls no odd.
    /// </summary>
    public void RemoveBet(Odd odd)
    {
      List<IfBet> betsToRemove = new List<IfBet>();
      foreach (IfBet bet in this.Bets)
      {
        if (bet.Odd?.Equals(odd) == true)
          betsToRemove.Add(bet);
      }
      foreach (IfBet ifBet in betsToRemove)
        this.Bets.Remove(ifBet);
      this.NotifyBetsChanged();
    }

    /// <summary>
    /// Bets that are not IfBet give false. For an IfBet, the odd is pulled and true is returned,
    /// even if the bet was not in the list.
    /// </summary>
    public bool RemoveBet(Bet bet)
    {
      if (!(bet is IfBet ifBet))
        return false;
      this.Bets.Remove(ifBet);
      if (bet.Odd != null)
      {
        this._oddMovementService?.PullOdd(bet.Odd, true);
      }
      return true;
    }

    public void RemoveBets(IEnumerable<Bet> bets)
    {
      foreach (Bet bet in bets)
        this.RemoveBet(bet);
      this.NotifyBetsChanged();
    }

    /// <summary>
    /// Without an authenticated user nothing is limited. Limits are looked up by odd.DSpId and
    /// odd.DGtId, with -1 used for a null DGtId. The odd is limited when the first entry's IfBets
    /// limit is exactly 0, or when there is no entry.
    /// </summary>
    public bool IsLimited(Odd odd)
    {
      if (this._userService == null || this._gameTypesStore == null || !this._userService.IsAuthenticated)
        return false;
      GameTypeLimits? gameTypeLimits = this._gameTypesStore[odd.DSpId, odd.DGtId ?? -1].FirstOrDefault();
      bool ifBetsBlocked = gameTypeLimits?.IfBets == 0M;
      if (ifBetsBlocked)
        return true;
      return this._gameTypesStore?[odd.DSpId, odd.DGtId ?? -1].FirstOrDefault() == null;
    }

    /// <summary>
    /// True unless both odds share a fixture id and odd2's market type is the pair of odd1's: a
    /// Spread and a Moneyline on fixture 7 give false, and a Spread and a Spread on it give true.
    /// </summary>
    public bool CanSideToSide(Odd odd1, Odd odd2)
    {
      bool sameFixture = odd1.Market?.FixtureId == odd2.Market?.FixtureId;
      bool oppositeMarket = this._oppositeMarkets[odd1.Market?.Type ?? MarketType.Undefined] == odd2.Market?.Type;
      return !(sameFixture & oppositeMarket);
    }

    public bool IsSideToSide(Odd odd)
    {
      // An odd that is already chosen never clashes with itself, so it passes this filter again.
      if (this.IfBetOdds.Any(selectedOdd => selectedOdd.Equals(odd)))
        return false;
      foreach (Odd ifBetOdd in this.IfBetOdds)
      {
        if (!this.CanSideToSide(ifBetOdd, odd))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Swaps the two bets in place and raises no event; an index outside Bets throws.
    /// </summary>
    public void SwapIndexBet(int sourceIndex, int targetIndex)
    {
      (this.Bets[sourceIndex], this.Bets[targetIndex]) = (this.Bets[targetIndex], this.Bets[sourceIndex]);
    }

    /// <summary>
    /// Only re-raises IfBetOddsChanged with the current list, and always returns true.
    /// </summary>
    public bool SelectBuyPoints()
    {
      this.IfBetOddsChanged?.Invoke(this, this.IfBetOdds);
      return true;
    }
  }
}
