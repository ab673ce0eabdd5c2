/*
 * Keeps one teaser bet in step with the odds the user has picked, using the events of the odd
 * movement service. Each accepted odd lands in TeaserOdds and, while there is room, in
 * SelectedTeaserOdds. BuildTeaser turns the selected odds, with points from CurrentTeaserOption,
 * into a new TeaserBet. Validation then zeroes the amounts when a leg is locked and sets
 * ErrorOnTeasers when the picks plus open spots fall short of the option's team count. Buy-point
 * choices and teaser options are read from the wager and game type stores, and Dispose must run to
 * drop the five event subscriptions taken in the constructor.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Options;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Services.ParlayCriteria;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Extensions;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services;

public class TeaserService : ITeaserService, IBetManagementService, IDisposable
{
    List<Bet> IBetManagementService.Bets
    {
        // Hides the teaser from bet management while ErrorOnTeasers is set, so an incomplete
        // teaser yields an empty list.
        get
        {
            List<Bet> bets = new List<Bet>();
            if (Teaser is not null && !ErrorOnTeasers)
                bets.Add(Teaser);
            return bets;
        }
        set
        {
            // The list passed in must be non-empty and its first item a TeaserBet; any further
            // items are ignored.
            Teaser = (TeaserBet)value.First();
        }
    }

    public TeaserService(
        IOddMovementService oddMovementService,
        IUserService userService,
        IOptions<TeaserOptions> teaserOptions,
        IGameTypesStore gameTypesStore,
        IWagerTypesStore wagerTypesStore,
        IBetCalculator betCalculator)
    {
        _oddMovementService = oddMovementService;
        _oddMovementService.PushedOddsUpdated += OddMovementService_PushedOddsUpdated;
        _oddMovementService.OddPushed += OddMovementService_OddPushed;
        _oddMovementService.OddPulled += OddMovementService_OddPulled;
        _oddMovementService.OddsCleared += OddMovementService_OddsCleared;
        _oddMovementService.OddsChanged += OddMovementService_OddsChanged;
        _userService = userService;
        _gameTypesStore = gameTypesStore;
        _wagerTypesStore = wagerTypesStore;
        _betCalculator = betCalculator;

        // With no configured sports the array is empty, so AddTeaserFromOdd accepts no odd at all.
        _allowedSportsForTeaser = teaserOptions.Value.AllowedSports ?? new string[] {};
        // The cap is fixed here, so every accepted odd is in practice also selected.
        _maxNumberOfPicks = 999;
        // Seeds the lists from odds that were already pushed before this service was built.
        InitializeTeaserOdds();
    }
    
    
    private void InitializeTeaserOdds()
    {
        foreach (var pushedOdd in _oddMovementService.PushedOdds)
        {
            AddTeaserFromOdd(pushedOdd);
        }
    }
    
    private void OddMovementService_PushedOddsUpdated(object sender, EventArgs e)
    {
        // Both lists are rebuilt from scratch, and AddTeaserFromOdd selects every odd it accepts,
        // so earlier deselections are lost on a full refresh.
        TeaserOdds.Clear();
        SelectedTeaserOdds.Clear();
        InitializeTeaserOdds();
        BuildTeaser();

        TeaserOddsChanged?.Invoke(this, TeaserOdds);

        // Notifies other parts interested that the bet model has changed
        BetsChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OddMovementService_OddsChanged(object sender, Odd[] updatedOdds)
    {
        if (Teaser is null)
        {
            return;
        }

        // Counts updated odds that match the main odd or any teaser leg, using Odd's own equality;
        // one match is enough to revalidate and recalculate.
        var intersection = updatedOdds
            .Join([Teaser.Odd, ..Teaser.TeaserOdds], teaserOdd => teaserOdd, updatedOdd => updatedOdd,
                (teaserOdd, updatedOdd) => updatedOdd)
            .Count();
        
        if (intersection > 0)
        {
            // Update line changes to teaser pick
            ValidateToBet();
            ValidateBetSpots(false);
            _betCalculator.CalculateBet(Teaser);
            TeaserOddsChanged?.Invoke(this, TeaserOdds);
            BetsChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    private void OddMovementService_OddsCleared(object sender, EventArgs e)
    {
        // Unlike a full refresh, nothing is added back, so the teaser is rebuilt empty.
        TeaserOdds.Clear();
        SelectedTeaserOdds.Clear();
        BuildTeaser();
        ValidateBetSpots(false);
        
        TeaserOddsChanged?.Invoke(this, TeaserOdds);
        BetsChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OddMovementService_OddPulled(object sender, Odd e)
    {
        RemoveTeaserFromOdd(e);
    }
    
    private void OddMovementService_OddPushed(object sender, Odd e)
    {
        // AddTeaserFromOdd raises its events before BuildTeaser runs, so those listeners still see
        // the previous Teaser.
        AddTeaserFromOdd(e);
        BuildTeaser();
    }

    /// <summary>
    /// Replaces Teaser with a new instance on every call and raises MainTeaserBetChanged.
    /// </summary>
    private void BuildTeaser()
    {
        var teaserBet = new TeaserBet();

        foreach (var oddToBet in SelectedTeaserOdds)
        {
            var betType = CurrentTeaserOption;
            // A selected odd gets 0 points when no option is chosen or the odd has no sport id (an
            // empty string is passed instead).
            var teaserPoints = betType?.GetTeaserPoints(oddToBet.DSpId ?? "", oddToBet.Side) ?? 0.0f;
            teaserBet.AddOdd(oddToBet, teaserPoints);
        }
        // -1 marks a teaser built with no option chosen.
        teaserBet.WagerTypeId = CurrentTeaserOption?.WagerTypeId ?? -1;
        this.Teaser = teaserBet;
        MainTeaserBetChanged?.Invoke(this, Teaser);
    }
    
    
    private void AddTeaserFromOdd(Odd odd)
    {
        // An odd is accepted only if it has a line, its sport is allowed, it is not already
        // listed, and it is not a handicap line, not limited for teasers and not on a live
        // fixture.
        if (odd.Line is not null && _allowedSportsForTeaser.Contains(odd.DSpId) && !TeaserOdds.Contains(odd) &&
            !(NotHandicapLinesParlayCriteria.IsHandicap(odd) || IsLimited(odd) || odd.Market?.Fixture?.IsLive == true))
        {
            TeaserOdds.Add(odd);

            if (SelectedTeaserOdds.Count < _maxNumberOfPicks)
            {
                SelectedTeaserOdds.Add(odd);
            }

            // A null option makes this comparison false; otherwise an option for fewer teams than
            // are now selected, such as a 2-team option with 3 picks, is dropped.
            if (CurrentTeaserOption?.NumTeams < SelectedTeaserOdds.Count)
            {
                ClearTeaserOption();
            }
            
            TeaserOddsChanged?.Invoke(this, TeaserOdds);
            BetsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
    
    private void RemoveTeaserFromOdd(Odd odd)
    {
        TeaserOdds.Remove(odd);
        SelectedTeaserOdds.Remove(odd);
        // Listeners get a list holding only the removed odd, not the full TeaserOdds.
        TeaserOddsChanged?.Invoke(this, [odd]);
        BuildTeaser();
    }
    
    public bool AddTeaserItem(Odd odd)
    {
        AddTeaserFromOdd(odd);
        // Always returns true, even when the odd was rejected by the filter.
        return true;
    }
    
    public bool RemoveTeaserItem(Odd odd)
    {
        RemoveTeaserFromOdd(odd);
        return true;
    }
    
    public void RemoveBets(IEnumerable<Bet> bets)
    {
        // Copies the input into an array once, so the loop below runs over a fixed set while the
        // lists are changed.
        var betsToRemove = new Bet[bets.Count()];
        bets.ToList().CopyTo(betsToRemove);
        
        // Parlays removed will be cleared from Teaser if they are in Teaser. Thus, for each bet we will keep track if its a Teaser and clear Teaser.
        foreach (var betToRemove in betsToRemove)
        {
            if (betToRemove is TeaserBet && betToRemove.Equals(betToRemove))
            {
                var teaser = (TeaserBet)betToRemove;

                // The teaser is reset and its cannot-teaser flag cleared before its odds are
                // pulled below.
                teaser.Reset();
                
                teaser.CannotTeaserError = false;
            }
            
            // Checks if the bet to remove is a Teaser.
            if (betToRemove is TeaserBet)
            {
                var teaser = (TeaserBet)betToRemove;  
                List<Odd> odds = [teaser.Odd, ..teaser.TeaserOdds]; 
                foreach (var odd in odds)
                {
                    // Each leg is pulled from the odd movement service and removed from both local
                    // lists.
                    _oddMovementService.PullOdd(odd, true);
                    SelectedTeaserOdds.Remove(odd);
                    TeaserOdds.Remove(odd);
                }
                
            }
        }
        // Teaser is cleared even when none of the given bets was a teaser.
        Teaser = null;
        BetsChanged?.Invoke(this, EventArgs.Empty);
    }
    
    public void NotifyBetsChanged(bool requestSave)
    {
        ValidateToBet();
        ValidateBetSpots(false);
        BetsChanged?.Invoke(this, EventArgs.Empty);
        MainTeaserBetChanged?.Invoke(this, Teaser);
    }
    
    public void NotifyTeaserOptionChanged(BetType teaserOption)
    {
        BuildTeaser();
        TeaserOptionChanged?.Invoke(this, teaserOption);
        BetsChanged?.Invoke(this, EventArgs.Empty);
    }
    
    public void SetTeaserSelectedStatus(Odd pick, bool status)
    {
        // Selecting adds only when there is room and the odd is not already selected; deselecting
        // removes the odd.
        if (status && SelectedTeaserOdds.Count < _maxNumberOfPicks && !SelectedTeaserOdds.Contains(pick))
        {
            SelectedTeaserOdds.Add(pick);
        }
        else if (!status)
        {
            SelectedTeaserOdds.Remove(pick);
        }

        BuildTeaser();
        
        // Same rule as in AddTeaserFromOdd: an option smaller than the selection count is dropped.
        if (CurrentTeaserOption?.NumTeams < SelectedTeaserOdds.Count)
        {
            ClearTeaserOption();
        }
        
        TeaserSelectionChanged?.Invoke(this, new EventArgs());
        TeaserOddsChanged?.Invoke(this, TeaserOdds);
    }

    public void ClearTeaserOption()
    {
        CurrentTeaserOption = null;
        TeaserOptionChanged?.Invoke(this, null);
    }
    
    private void ValidateToBet()
    {
        if (Teaser is null)
        {
            return;
        }

        if (Teaser.Odd.IsOddLocked() || Teaser.TeaserOdds.Any(teaserOdd => teaserOdd.IsOddLocked()))
        {
            Teaser.WagerAmount = decimal.Zero;
            Teaser.ToWinAmount = decimal.Zero;
        }
    }

    public List<BetType>? GetTeaserOptions()
    {
        // Options come from the sport of the first listed odd and must cover the current
        // selection; with 3 picks only teaser wager types with NumTeams of 3 or more remain.
        var allowedOptions = _wagerTypesStore.WagerTypes?.Where(wt => wt.SportId == TeaserOdds.FirstOrDefault()?.DSpId &&
                                                                      wt.WagerTypes == CALDAFEN.PlayerUI.SDK.DTO.Types.CWagerType.Teasers &&
                                                                      wt.NumTeams >= SelectedTeaserOdds.Count)
            .ToList();
        // Callers get an empty list rather than null when the store has nothing or no type
        // matches.
        return allowedOptions is { Count: > 0 } ? allowedOptions : new List<BetType>();
    }

    public int CalculateMaxOpenSpots()
    {
        // The result is the smaller of the option's unfilled places and its MaxOpenSpots. With
        // NumTeams 4, two picks and MaxOpenSpots 1: 4 - 2 = 2, min(2, 1) = 1. With no option and 3
        // picks it returns min(-3, 0) = -3.
        var optionSpots = (CurrentTeaserOption?.NumTeams ?? 0) - SelectedTeaserOdds.Count;
        var maxSpots = CurrentTeaserOption?.MaxOpenSpots ?? 0;
        return optionSpots < maxSpots ? optionSpots : maxSpots;
    }

    public void SetOpenSpots()
    {
        if (Teaser is null) { return; }
        
        var maxOpenSpots = CalculateMaxOpenSpots();
        // A single pick gets one open spot whenever any are allowed; otherwise the computed
        // maximum is used as is.
        var openSpots = 
            SelectedTeaserOdds.Count == 1 && maxOpenSpots >= 1 ?
            1 :
            maxOpenSpots;
        
        Teaser.SetOpenSpots(openSpots);
        
        MainTeaserBetChanged?.Invoke(this, Teaser);
        BetsChanged?.Invoke(this, EventArgs.Empty);
    }

    public void ValidateBetSpots(bool triggerEvent = true)
    {
        var selectedOddsCount = SelectedTeaserOdds.Count;
        // Lifted nullable arithmetic: with no Teaser or no option one side is null, the comparison
        // is false and no error is set. Example: 2 picks + 1 open spot = 3 < 4 required, so
        // ErrorOnTeasers becomes true.
        var totalTeams = selectedOddsCount + Teaser?.OpenSpots;
        var requiredTeams = CurrentTeaserOption?.NumTeams;
        ErrorOnTeasers = totalTeams < requiredTeams;
        if (triggerEvent && !ErrorOnTeasers)
        {
            // Safe without a null check because every event starts with an empty handler.
            BetsChanged.Invoke(this, EventArgs.Empty);
        }
    }
    
    public bool IsLimited(Odd? odd)
    {
        // Anonymous users, or odds lacking a sport id, are never treated as limited.
        if (odd == null || odd.DSpId == null ||  !_userService.IsAuthenticated) 
        { 
            return false; 
        }
        // Looks up the game type by sport and game type id, using -1 when the id is missing, and
        // reads its Teasers limit from the first match.
        var limits = _gameTypesStore[odd.DSpId, odd.DGtId ?? -1].FirstOrDefault()?.Teasers;
        
        // Limited when there is no matching entry, no Teasers value, or a value of zero.
        return limits is null || limits == 0.0m;
    }

    public void NotifyTeaserBuyPoints()
    {
        NotifyBetsChanged(true);
        BetsChanged?.Invoke(this, EventArgs.Empty);
    }
    
    public bool CanBuyPoints()
    {
        var teaserType = CurrentTeaserOption;
        if (_wagerTypesStore is null)
        {
            // With no store, buying points is allowed.
            return true;
        }
        
        var teaserWagerTypeOption = _wagerTypesStore.WagerTypes?.Where(w => w.WagerTypeId == teaserType?.WagerTypeId).FirstOrDefault()?.Buy1Teaser;
        // When no wager type matches, Buy1Teaser is null, null == 0 is false, and the else branch
        // returns true; otherwise points can be bought if either the one-point or the half-point
        // option is non-zero.
        if (teaserWagerTypeOption == 0)
        {
            var teaserWagerTypeOptionHalf = _wagerTypesStore.WagerTypes?.Where(w => w.WagerTypeId == teaserType?.WagerTypeId).FirstOrDefault()?.BuyHalfTeaser;
            if (teaserWagerTypeOptionHalf is not 0)
            {
                return true;
            }
        }
        else
        {
            return true;
        }

        return false;
    }

    public List<BuyPoints>? GetBuyPointsOptions()
    {
        if (_wagerTypesStore is null)
        {
            return new List<BuyPoints>();
        }
        
        // The zero-point option is always listed first.
        var buyPoints = new List<BuyPoints>()
        {
            new BuyPoints()
            {
                Points = 0.0f,
            },
        };
        
        var teaserType = CurrentTeaserOption;

        // A missing wager type gives null, and null != 0 is true, so both the 0.5 and 1 options
        // are added in that case.
        if (_wagerTypesStore.WagerTypes?.Where(w => w.WagerTypeId == teaserType?.WagerTypeId).FirstOrDefault()?.BuyHalfTeaser != 0)
        {
            buyPoints.Add(new BuyPoints()
            {
                Points = 0.5f,
                LineDesc = "0.5",
            });
        }
        if (_wagerTypesStore.WagerTypes?.Where(w => w.WagerTypeId == teaserType?.WagerTypeId).FirstOrDefault()?.Buy1Teaser != 0)
        {
            buyPoints.Add(new BuyPoints()
            {
                Points = 1.0f,
                LineDesc = "1",
            });
        }

        return buyPoints;
    }

    public void Dispose()
    {
        // Prevents from useless callbacks caused by the singleton holding references from mount
        if (_oddMovementService is not null)
        {
            _oddMovementService.PushedOddsUpdated -= OddMovementService_PushedOddsUpdated;
            _oddMovementService.OddPushed -= OddMovementService_OddPushed;
            _oddMovementService.OddPulled -= OddMovementService_OddPulled;
            _oddMovementService.OddsCleared -= OddMovementService_OddsCleared;
            _oddMovementService.OddsChanged -= OddMovementService_OddsChanged;
            // The finalizer is suppressed only when there was a service to unsubscribe from.
            GC.SuppressFinalize(this);
        }
    }
    
    /// <summary>
    /// Every teaser-eligible odd that has been accepted; SelectedTeaserOdds holds those currently
    /// chosen for the bet.
    /// </summary>
    public List<Odd> TeaserOdds { get; set; } = new();
    public List<Odd> SelectedTeaserOdds { get; set; } = new();

    public BetType? CurrentTeaserOption { get; set; }
    /// <summary>
    /// Set only by ValidateBetSpots; while true the Bets getter returns no teaser.
    /// </summary>
    public bool ErrorOnTeasers { get; set; }
    public TeaserBet? Teaser { get; set; } 
    public bool CanTeaser => Teaser != null && TeaserOdds.Count > 0;

    /// <summary>
    /// Every event starts with an empty handler, so invoking it never fails on null.
    /// </summary>
    public event EventHandler<List<Odd>> TeaserOddsChanged = (s, a) => { };
    public event EventHandler TeaserSelectionChanged = (s, o) => { };
    public event EventHandler<BetType?> TeaserOptionChanged = (s, o) => { };
    public event EventHandler<TeaserBet> BetAdded = (s, a) => { };
    public event EventHandler<TeaserBet> BetRemoved = (s, a) => { };
    public event EventHandler BetsChanged = (s, a) => { };
    public event EventHandler<TeaserBet?> MainTeaserBetChanged = (s, a) => { };
    public event EventHandler SavedToStorage = (a, b) => { };
    public event EventHandler RestoredFromStorage = (a, b) => { };
    
    /// <summary>
    /// Its events drive this service; the handlers are removed again in Dispose.
    /// </summary>
    private readonly IOddMovementService _oddMovementService;
    private readonly IUserService _userService;
    private readonly IGameTypesStore _gameTypesStore;
    private readonly IWagerTypesStore _wagerTypesStore;
    private readonly IBetCalculator _betCalculator;
    /// <summary>
    /// Set to 999 in the constructor; caps SelectedTeaserOdds in AddTeaserFromOdd and
    /// SetTeaserSelectedStatus.
    /// </summary>
    private readonly int _maxNumberOfPicks;
    /// <summary>
    /// Sport ids from TeaserOptions that are checked against each odd's DSpId.
    /// </summary>
    private readonly string[] _allowedSportsForTeaser;
}
