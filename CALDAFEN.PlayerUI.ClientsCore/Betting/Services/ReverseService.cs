/*
 * Keeps the odds chosen for an if bet (IfBetOdds) and one reverse IfBet per usable odd
 * (ReverseBets), and keeps both in step with an odd movement service. Odds reach the lists from
 * the service's pushed odds at construction, from its push, pull, clear and change events, and
 * from the public add and remove methods. Each path first drops handicap, limited and side-to-side
 * odds, and pushed odds from live fixtures. Bets made or removed here push or pull their odd back
 * on the service with a true flag. Listeners hear of changes through the IfBetOddsChanged,
 * BetAdded, BetRemoved and BetsChanged events.
 */
#nullable enable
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
using CWagerType = CALDAFEN.PlayerUI.SDK.DTO.Types.CWagerType;
using MarketType = CALDAFEN.PlayerUI.ClientsCore.Events.Enums.MarketType;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services;

/// <summary>
/// Manages a collection of if bets.
/// </summary>
public class ReverseService : IReverseService, IBetManagementService, IDisposable
{
    private readonly IOddMovementService _oddMovementService;
    private readonly IUserService? _userService;
    private readonly IGameTypesStore? _gameTypesStore;
    private readonly IWagerTypesStore? _wagerTypesStore;

    public int? TypeIfBetSelected { get; set; }

    /// <summary>
    /// Falls back to 4 when the store is missing, has no Parlay entry, or its MaxPickNumbers is
    /// null, zero or negative; for example MaxPickNumbers 0 gives 4 and 6 gives 6.
    /// </summary>
    public int? MaxNumberOfStraights => _wagerTypesStore?[CWagerType.Parlay]
                                            ?.FirstOrDefault()?.MaxPickNumbers is not > 0
        ? 4
        : _wagerTypesStore?[CWagerType.Parlay]
            ?.FirstOrDefault()?.MaxPickNumbers;

    List<Bet> IBetManagementService.Bets
    {
        // ToList builds a new list, so adding to or removing from the returned list leaves
        // ReverseBets unchanged.
        get => ReverseBets.Cast<Bet>().ToList();
        set
        {
            // The list is always cleared; it is refilled only when every item is an IfBet, so a
            // list mixing bet types leaves ReverseBets empty.
            ReverseBets.Clear();
            if (value.All(bet => bet is IfBet))
            {
                ReverseBets.AddRange(value.Cast<IfBet>());
            }
        }
    }

    public List<Odd> IfBetOdds { get; set; } = new();

    public List<IfBet> ReverseBets { get; set; } = new();

   
    /// <summary>
    /// Each event starts with an empty handler, so it can be raised when nothing has subscribed.
    /// </summary>
    public event EventHandler<List<Odd>> IfBetOddsChanged = (_, _) => { };
    public event EventHandler<IfBet> BetAdded = (_, _) => { };
    public event EventHandler<IfBet> BetRemoved = (_, _) => { };
    public event EventHandler BetsChanged = (_, _) => { };

    /// <summary>
    /// Spread and Moneyline oppose each other and every other listed market opposes itself;
    /// CanSideToSide indexes this table, so a market type not listed here makes that lookup throw
    /// KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<MarketType, MarketType> _oppositeMarkets = new()
    {
        { MarketType.Spread, MarketType.Moneyline },
        { MarketType.Moneyline, MarketType.Spread },
        { MarketType.OverUnder, MarketType.OverUnder },
        { MarketType.MultiWayHeadToHead, MarketType.MultiWayHeadToHead },
        { MarketType.AwayTeamTotal, MarketType.AwayTeamTotal },
        { MarketType.Undefined, MarketType.Undefined },
    };

    /// <summary>
    /// Initializes a new instance of the <see cref="ReverseService"/> class.
    /// </summary>
    public ReverseService(
        IOddMovementService oddMovementService,
        IUserService userService,
        IGameTypesStore gameTypesStore,
        IWagerTypesStore wagerTypesStore)
    {
        _userService = userService;
        _gameTypesStore = gameTypesStore;
        _wagerTypesStore = wagerTypesStore;
        _oddMovementService = oddMovementService;

        // Runs before the event handlers are attached, so odds the service already holds are
        // loaded without going through OddPushed.
        InitializeIfBet();

        // Subscribe to OddMovementService events
        _oddMovementService.OddPushed += OddMovementService_OddPushed;
        _oddMovementService.OddPulled += OddMovementService_OddPulled;
        _oddMovementService.OddsCleared += OddMovementService_OddsCleared;
        _oddMovementService.OddsChanged += OddMovementService_OddsChanged;
        _oddMovementService.PushedOddsUpdated += OddMovementService_PushedOddsUpdated;
    }

    /// <summary>
    /// Handles the PushedOddsUpdated event of the OddMovementService.
    /// </summary>
    private void OddMovementService_PushedOddsUpdated(object? sender, EventArgs e)
    {
        // Initialize the if bet
        InitializeIfBet();
    }

    /// <summary>
    /// Initializes the if bet.
    /// </summary>
    private void InitializeIfBet()
    {
        // Add the IfBet items
        foreach (var pushedOdd in _oddMovementService.PushedOdds)
        {
            AddPushedOdd(pushedOdd);
        }
    }

    /// <summary>
    /// Handles the OddsChanged event of the OddMovementService.
    /// </summary>
    private void OddMovementService_OddsChanged(object? sender, Odd[] updatedOdds)
    {
        // The updated odds are not used; listeners get the current IfBetOdds list again.
        IfBetOddsChanged?.Invoke(this, IfBetOdds);
    }

    /// <summary>
    /// Handles the OddsCleared event of the OddMovementService.
    /// </summary>
    private void OddMovementService_OddsCleared(object? sender, EventArgs e)
    {
        IfBetOdds.Clear();
        // ClearBets also asks the service to pull all odds, and returns early without doing so
        // when there are no bets.
        ClearBets();
        IfBetOddsChanged?.Invoke(this, IfBetOdds);
    }

    /// <summary>
    /// Handles the OddPulled event of the OddMovementService.
    /// </summary>
    private void OddMovementService_OddPulled(object? sender, Odd e)
    {
        RemoveIfBetFromOdd(e);
        // Only the first bet on the pulled odd is removed; RemoveBet then pulls the odd from the
        // service again.
        if (ReverseBets.FirstOrDefault(bet => bet.Odd?.Equals(e) == true) is { } reverseBet)
        {
            RemoveBet(reverseBet);
        }
    }

    /// <summary>
    /// Adds the if bet from the odd.
    /// </summary>
    /// <param name="odd">The odd.</param>
    private void AddIfBetFromOdd(Odd odd)
    {
        // IsSideToSide treats an odd that is already selected as no conflict, so the Contains
        // check below is what stops a second copy.
        if (NotHandicapLinesParlayCriteria.IsHandicap(odd) || IsLimited(odd) ||
            IsSideToSide(odd))
        {
            return;
        }

        if (IfBetOdds.Contains(odd))
        {
            return;
        }

        IfBetOdds.Add(odd);
        IfBetOddsChanged?.Invoke(this, IfBetOdds);
        // Any change to the selected odds resets the stake on the first bet, because
        // NotifyBetsChanged copies that bet's amounts onto the others.
        if (ReverseBets is not null && ReverseBets.Count > 0)
        {
            ReverseBets.First().WagerAmount = decimal.Zero;
            ReverseBets.First().RiskAmount = decimal.Zero;
            ReverseBets.First().ToWinAmount = decimal.Zero;
        }
    }

    /// <summary>
    /// Handles the OddPushed event of the OddMovementService.
    /// </summary>
    private void OddMovementService_OddPushed(object? sender, Odd e)
    {
        AddPushedOdd(e);
    }

    /// <summary>
    /// Adds the pushed odd.
    /// </summary>
    /// <param name="odd">The odd.</param>
    private void AddPushedOdd(Odd odd)
    {
        // Same filters as AddIfBetFromOdd, plus pushed odds from live fixtures are skipped.
        if (NotHandicapLinesParlayCriteria.IsHandicap(odd) || IsLimited(odd) ||
            IsSideToSide(odd) || odd.Market?.Fixture?.IsLive == true)
        {
            return;
        }

        AddIfBetFromOdd(odd);
        // The odd is still added to IfBetOdds above, but no second bet is made when one already
        // holds it.
        if (ReverseBets.Any(bet => bet.Odd?.Equals(odd) == true))
        {
            return;
        }

        // Create a new bet
        CreateBet(odd);
    }

    /// <summary>
    /// Removes the if bet from the odd.
    /// </summary>
    /// <param name="odd">The odd.</param>
    private void RemoveIfBetFromOdd(Odd odd)
    {
        if (IfBetOdds.Contains(odd))
        {
            IfBetOdds.Remove(odd);
            IfBetOddsChanged?.Invoke(this, IfBetOdds);
            if (ReverseBets is not null && ReverseBets.Count > 0)
            {
                ReverseBets.First().WagerAmount = decimal.Zero;
                ReverseBets.First().RiskAmount = decimal.Zero;
                ReverseBets.First().ToWinAmount = decimal.Zero;
            }
        }
    }

    /// <summary>
    /// Adds the if bet item.
    /// </summary>
    /// <param name="odd">The odd.</param>
    public bool AddIfBetItem(Odd odd)
    {
        // Returns true even when the odd was filtered out or was already selected.
        AddIfBetFromOdd(odd);
        return true;
    }

    /// <summary>
    /// Removes the if bet item.
    /// </summary>
    /// <param name="odd">The odd.</param>
    public bool RemoveIfBetItem(Odd odd)
    {
        RemoveIfBetFromOdd(odd);
        return true;
    }

    /// <summary>
    /// Adds the bet.
    /// </summary>
    /// <param name="bet">The bet.</param>
    public IfBet? AddBet(IfBet? bet)
    {
        // Unlike CreateBet, this does not push the bet's odd to the movement service.
        if (bet is null || ReverseBets.Contains(bet))
        {
            return null;
        }

        ReverseBets.Add(bet);
        BetAdded?.Invoke(this, bet);
        BetsChanged?.Invoke(this, EventArgs.Empty);
        return bet;
    }

    /// <summary>
    /// Creates a new reverse bet from the specified odd.
    /// </summary>
    /// <param name="odd">The odd to create bet from.</param>
    /// <returns>The created bet or null if the odd cannot be used.</returns>
    public IfBet? CreateBet(Odd? odd)
    {
        if (odd is null)
        {
            return null;
        }

        if (NotHandicapLinesParlayCriteria.IsHandicap(odd) || IsLimited(odd)
            || IsSideToSide(odd))
        {
            return null;
        }

        // With no type chosen through SetIfBetType, new bets default to
        // ReverseWinWithBothLoseAction.
        var bet = new IfBet
        {
            Odd = odd,
            Type = (IfBetType?)TypeIfBetSelected ?? IfBetType.ReverseWinWithBothLoseAction
        };
        // Worked out after Odd and Type are set on the bet.
        bet.WagerTypeId = _wagerTypesStore.GetWagerTypeIdForBet(bet);
        // There is no duplicate check here; AddPushedOdd makes that check before it calls this
        // method.
        ReverseBets.Add(bet);
        BetAdded?.Invoke(this, bet);
        BetsChanged?.Invoke(this, EventArgs.Empty);
        _oddMovementService?.PushOdd(odd, true);
        return bet;
    }

    /// <summary>
    /// Removes the bet.
    /// </summary>
    /// <param name="bet">The bet.</param>
    public bool RemoveBet(IfBet? bet)
    {
        if (bet is null || !ReverseBets.Contains(bet))
        {
            return false;
        }

        ReverseBets.Remove(bet);
        BetRemoved?.Invoke(this, bet);
        BetsChanged?.Invoke(this, EventArgs.Empty);
        if (bet.Odd is not null)
        {
            _oddMovementService?.PullOdd(bet.Odd, true);
        }

        return true;
    }

    /// <summary>
    /// Removes the bet.
    /// </summary>
    public void RemoveBets(IEnumerable<IfBet> bets)
    {
        // Bets missing from the list still have their odd pulled; BetRemoved is not raised, and
        // BetsChanged is raised once after the loop.
        foreach (var bet in bets)
        {
            ReverseBets.Remove(bet);
            if (_oddMovementService is not null && bet.Odd is not null)
            {
                _oddMovementService.PullOdd(bet.Odd, true);
            }
        }

        BetsChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Clears all bets.
    /// </summary>
    public bool ClearBets()
    {
        if (ReverseBets.Count == 0)
        {
            return false;
        }

        // IfBetOdds is left as it is; only the bets are cleared.
        ReverseBets.Clear();
        BetsChanged?.Invoke(this, EventArgs.Empty);
        _oddMovementService?.PullAllOdds(true);
        return true;
    }

    public void NotifyBetsChanged()
    {
        // For ReverseWin and ReverseAction the first bet's amounts apply to all bets: first bet
        // Wager 20, Risk 20, ToWin 18 gives every bet those values. An empty list skips the copy
        // but still raises BetsChanged.
        if (ReverseBets?.FirstOrDefault()?.Type is IfBetType.ReverseWin or IfBetType.ReverseAction)
        {
            foreach (var bet in ReverseBets)
            {
                bet.WagerAmount = ReverseBets.FirstOrDefault()!.WagerAmount;
                bet.RiskAmount = ReverseBets.FirstOrDefault()!.RiskAmount;
                bet.ToWinAmount = ReverseBets.FirstOrDefault()!.ToWinAmount;
            }
        }

        BetsChanged?.Invoke(this, EventArgs.Empty);
    }

    public void SetIfBetType(int type)
    {
        // Setting the current type again does nothing; a new type is cast to IfBetType and written
        // onto every existing bet, with no event raised.
        if (TypeIfBetSelected == type)
        {
            return;
        }

        TypeIfBetSelected = type;
        foreach (var bet in ReverseBets)
        {
            bet.Type = (IfBetType)TypeIfBetSelected;
        }
    }

    /// <summary>
    /// Dispose pattern to unsubscribe events.
    /// </summary>
    public void Dispose()
    {
        // Detaches the same five handlers the constructor attached, so the service stops calling
        // back into this object.
        if (_oddMovementService != null)
        {
            _oddMovementService.OddPushed -= OddMovementService_OddPushed;
            _oddMovementService.OddPulled -= OddMovementService_OddPulled;
            _oddMovementService.OddsCleared -= OddMovementService_OddsCleared;
            _oddMovementService.OddsChanged -= OddMovementService_OddsChanged;
            _oddMovementService.PushedOddsUpdated -= OddMovementService_PushedOddsUpdated;
        }

        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Removes the bets for a given odd.
    /// </summary>
    /// <param name="odd"></param>
    public void RemoveBet(Odd odd)
    {
        // Create a list to hold bets to remove
        var betsToRemove = new List<IfBet>();
        // Loop through the bets to find which bets to remove
        foreach (var reverseBet in ReverseBets)
        {
            if (reverseBet.Odd?.Equals(odd) == true)
            {
                betsToRemove.Add(reverseBet);
            }
        }

        foreach (var reverseBet in betsToRemove)
        {
            ReverseBets.Remove(reverseBet);
        }

        // Odds are not pulled from the service and BetRemoved is not raised for bets removed here.
        NotifyBetsChanged();
    }

    public bool RemoveBet(Bet bet)
    {
        if (bet is not IfBet ifBet)
        {
            return false;
        }

        // Returns true and pulls the odd even when the bet was not in the list; no event is
        // raised, and RemoveBets raises one change notice for the whole batch.
        ReverseBets.Remove(ifBet);
        if (bet.Odd is not null)
        {
            _oddMovementService?.PullOdd(bet.Odd, true);
        }

        return true;
    }

    public void RemoveBets(IEnumerable<Bet> bets)
    {
        foreach (var bet in bets)
        {
            RemoveBet(bet);
        }

        NotifyBetsChanged();
    }

    public bool IsLimited(Odd odd)
    {
        // Not authenticated, or either store missing, means no limit applies.
        if (_userService is not null && _gameTypesStore is not null && _userService.IsAuthenticated)
        {
            // A missing DGtId is looked up as -1. An odd counts as limited unless the first game
            // type entry for its DSpId and DGtId has a non-default Reverses value.
            if (_gameTypesStore[odd.DSpId, odd.DGtId.GetValueOrDefault(-1)].FirstOrDefault() is { } firstLimits &&
                firstLimits.Reverses != default)
            {
                // Repeats the same lookup; with an unchanged store it finds the same entry, so
                // this returns false.
                return _gameTypesStore?[odd.DSpId, odd.DGtId.GetValueOrDefault(-1)]
                    .FirstOrDefault() is not { } gameTypeLimits || gameTypeLimits.Reverses == default;
            }

            return true;
        }

        return false;
    }

    public bool CanSideToSide(Odd odd1, Odd odd2)
    {
        // False only when both odds share a fixture and odd2's market type is the opposite of
        // odd1's. For example, Spread and Moneyline on fixture 7 gives false, as do two OverUnder
        // odds on one fixture. Different fixtures give true.
        return !(odd1.Market?.FixtureId == odd2.Market?.FixtureId &&
                 _oppositeMarkets[odd1.Market?.Type ?? MarketType.Undefined] == odd2.Market?.Type);
    }

    public bool IsSideToSide(Odd odd)
    {
        // An odd already selected is not counted as conflicting with itself.
        if (IfBetOdds.Any(selectedOdd => selectedOdd.Equals(odd)))
        {
            return false;
        }

        return IfBetOdds.Any(odd1 => !CanSideToSide(odd1, odd));
    }

    public bool SelectBuyPoints()
    {
        // Only re-raises IfBetOddsChanged with the current list, so listeners can recompute;
        // always returns true.
        IfBetOddsChanged?.Invoke(this, IfBetOdds);
        return true;
    }
}
