/*
 * Keeps a parlay under construction as three lists of odds: included legs, odds rejected as an
 * invalid combination (handicap lines, limited game types or a failed pairwise criterion), and
 * odds held back because the leg limit was reached. Add sorts each odd into one of these lists,
 * and Remove takes an odd out and then retries the oldest held-back odd so a freed slot can be
 * refilled. Odds movement events keep the lists current with fresh prices. Build turns the
 * included legs into a ParlayBet, and BuildMerge carries risk and open spots over from an earlier
 * bet before calculating the payout.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Services.ParlayCriteria;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services;

public class ParlayBuilder : IParlayBuilder
{
    public IEnumerable<Odd> IncludedOdds => _includedOdds;

    /// <summary>
    /// Odds rejected by combination rules come first, then those held back by the leg limit; both
    /// appear here, but Excluded counts only the first group.
    /// </summary>
    public IEnumerable<Odd> ExcludedOdds => [.. _excludedOddsByInvalidCombination, .. _excludedOddsByParlayLength];

    public int Legs => IncludedOdds.Count();

    public int Excluded => _excludedOddsByInvalidCombination.Count;

    /// <summary>
    /// Refreshed from the wager types store on each Add that gets past the handicap and limit
    /// checks, and on each Remove; zero until then.
    /// </summary>
    public int _legsLimit;

    /// <summary>
    /// Set when the last such Add overflowed the limit; Remove recomputes it from whether any odd
    /// is still held back.
    /// </summary>
    public bool _legsLimitExceeded;

    private readonly List<Odd> _includedOdds = [];
    private readonly List<Odd> _excludedOddsByInvalidCombination = [];
    private readonly List<Odd> _excludedOddsByParlayLength = [];

    private ParlayBet _parlay;

    private readonly IParlayCriteriaSet _criteriaSet;
    private readonly IUserService _userService;
    private readonly IGameTypesStore _gameTypesStore;
    private readonly IWagerTypesStore _wagerTypesStore;
    private readonly IOddMovementService _oddMovementService;
    private readonly IBetCalculator _betCalculator;

    public ParlayBuilder(IParlayCriteriaSet criteriaSet, IUserService userService, IGameTypesStore gameTypesStore, IWagerTypesStore wagerTypesStore, IOddMovementService oddMovementService, IBetCalculator betCalculator)
    {
        _criteriaSet = criteriaSet;
        _userService = userService;
        _gameTypesStore = gameTypesStore;
        _wagerTypesStore = wagerTypesStore;
        _oddMovementService = oddMovementService;
        _betCalculator = betCalculator;

        // Subscribed for the builder's lifetime, so price updates land in whichever list already
        // holds an equal odd.
        _oddMovementService.OddsChanged += OddMovementService_OddsChanged;
    }

    /// <summary>
    /// Each updated odd of the batch either removes a locked included leg, replaces a matching
    /// entry in place, or is added as new.
    /// </summary>
    private void OddMovementService_OddsChanged(object? sender, Odd[] updatedOdds)
    {
        foreach (var odd in updatedOdds)
        {
            // A locked odd is dropped only when it is an included leg; a locked odd sitting in an
            // excluded list falls through to the in-place replace below.
            if (odd.IsOddLocked() && _includedOdds.Contains(odd))
            {
                Remove(odd);
                continue;
            }

            List<List<Odd>> oddsCollections = [
                _includedOdds,
                _excludedOddsByParlayLength,
                _excludedOddsByInvalidCombination
            ];

            // Any stops at the first list holding an equal odd, so at most one list is updated;
            // only an odd found in none of them goes through Add.
            if (oddsCollections.Any(oddsCollection => TryReplaceOdd(oddsCollection, odd)))
            {
                continue;
            }

            Add(odd);
        }
    }

    private static bool TryReplaceOdd(List<Odd> oddCollection, Odd odd)
    {
        // IndexOf relies on Odd equality, so the updated instance takes the slot of the equal
        // entry and list order is kept.
        var existingOddIndex = oddCollection.IndexOf(odd);
        if (existingOddIndex < 0)
        {
            return false;
        }

        oddCollection[existingOddIndex] = odd;
        return true;
    }

    public bool Add(Odd odd)
    {
        // Handicap lines and limited game types are rejected before the leg limit is read, so they
        // never count toward it.
        if (NotHandicapLinesParlayCriteria.IsHandicap(odd))
        {
            _excludedOddsByInvalidCombination.Add(odd);
            return false;
        }

        if (IsLimited(odd))
        {
            _excludedOddsByInvalidCombination.Add(odd);
            return false;
        }

        // Example: with parlay wager types of 2, 3 and 6 teams the limit is 6, so a seventh odd
        // goes to the length list and sets the flag.
        _legsLimit = GetMaxParlayLegsValue();

        if (_includedOdds.Count >= _legsLimit)
        {
            _legsLimitExceeded = true;
            _excludedOddsByParlayLength.Add(odd);
            return false;
        }

        _legsLimitExceeded = false;

        // The new odd must pass the criteria against every included leg; the first failing pair
        // rejects it.
        foreach (var includedOdd in _includedOdds)
        {
            if (!_criteriaSet.ApplyCriteria(includedOdd, odd))
            {
                _excludedOddsByInvalidCombination.Add(odd);
                return false;
            }
        }

        _includedOdds.Add(odd);

        return true;
    }

    public void AddRange(IEnumerable<Odd> odds)
    {
        foreach (var odd in odds)
        {
            Add(odd);
        }
    }

    public bool Remove(Odd odd)
    {
        // Checks the included legs first, then the invalid-combination list, then the length list;
        // removal from the invalid-combination list counts as success only if that list is then
        // empty.
        var success = _includedOdds.Remove(odd) ||
                      (_excludedOddsByInvalidCombination.Remove(odd) && Excluded == 0) ||
                      _excludedOddsByParlayLength.Remove(odd);

        // If Add files the retried odd in the length list again, it is appended, and Remove then
        // drops the first occurrence, so the odd moves to the back of that list.
        if (_excludedOddsByParlayLength.Count > 0)
        {
            var excludedOdd = _excludedOddsByParlayLength[0];
            Add(excludedOdd);
            _excludedOddsByParlayLength.Remove(excludedOdd);
        }

        _legsLimit = GetMaxParlayLegsValue();
        _legsLimitExceeded = _excludedOddsByParlayLength.Count > 0;

        return success;
    }

    public ParlayBet Build()
    {
        // The first included leg becomes the main Odd and the others become ParlayOdds; with no
        // legs Odd is null.
        _parlay = new ParlayBet
        {
            Odd = _includedOdds.Count > 0 ? _includedOdds[0] : null,
            ParlayOdds = _includedOdds.Count > 1 ? _includedOdds.Skip(1).ToList() : [],
            InvalidCombinationsError = Excluded > 0,
            LegsLimitExceededError = _legsLimitExceeded
        };

        _parlay.SetMaximumParlayLegs(_legsLimit);

        // A single non-live leg gets one open spot, and a second leg clears it: two legs with
        // OpenSpots 1 end with 0.
        if (_includedOdds.Count == 1 && !_parlay.IsLive)
        {
            _parlay.SetOpenSpots(1);
        }

        if (_includedOdds.Count == 2 && _parlay.OpenSpots == 1)
        {
            _parlay.SetOpenSpots(0);
        }

        _parlay.WagerTypeId = _wagerTypesStore.GetWagerTypeIdForBet(_parlay);

        return _parlay;
    }

    public ParlayBet BuildMerge(ParlayBet? parlay, decimal? riskOverride = null, int? openSpotsOverride = null)
    {
        // Taken before Build and null without an earlier parlay. Example: an earlier bet with 4
        // legs, 1 open spot and 2 included odds gives 1; with 4 included odds it gives -1.
        var openSpotsEvaluation = parlay?.ParlayLegs - parlay?.OpenSpots - _includedOdds.Count;
        var parlayBet = Build();

        parlayBet.RiskAmount = riskOverride ?? (parlay is not null ? parlay.RiskAmount : decimal.Zero);

        var openSpotsEvaluationValue = openSpotsOverride ?? (parlay is not null ? parlay.OpenSpots : parlayBet.OpenSpots);

        // Negative means more odds are included than the earlier bet had filled legs, and only a
        // single open spot is then cleared; null, zero or positive applies the override or the
        // earlier open spots.
        if (openSpotsEvaluation is < 0)
        {
            if (parlay?.OpenSpots is 1)
            {
                UpdateOpenSpots(parlayBet, 0);
            }
        }
        else
        {
            UpdateOpenSpots(parlayBet, openSpotsEvaluationValue);
        }

        return _betCalculator.CalculateToWin(parlayBet, parlayBet.RiskAmount).Bet;
    }

    private void UpdateOpenSpots(ParlayBet parlay, int openSpotsEvaluationValue)
    {
        // The requested value is capped by the open spots the store allows for the current leg
        // count, itself capped at the maximum legs.
        var maxParlayLegsValue = _wagerTypesStore.GetMaxParlayLegsValue();
        var legsCount = parlay.ParlayLegs + parlay.OpenSpots;
        var openSpots = _wagerTypesStore.GetOpenSpotsForLegCount(legsCount > maxParlayLegsValue ? maxParlayLegsValue : legsCount);
        var cappedOpenSpotsEvaluationValue = openSpotsEvaluationValue > openSpots ? openSpots : openSpotsEvaluationValue;

        // Two legs never keep a single open spot, as in Build.
        if (_includedOdds.Count == 2 && cappedOpenSpotsEvaluationValue == 1)
        {
            parlay.SetOpenSpots(0);
            return;
        }

        parlay.SetOpenSpots(cappedOpenSpotsEvaluationValue);
    }

    public void Clear()
    {
        _includedOdds.Clear();
        _excludedOddsByInvalidCombination.Clear();
        _excludedOddsByParlayLength.Clear();
        _parlay = null;
    }

    public bool IsLimited(Odd odd)
    {
        // Anonymous users and odds without a DSpId are never limited.
        if (_userService is not null && _gameTypesStore is not null && !string.IsNullOrEmpty(odd.DSpId) && _userService.IsAuthenticated)
        {
            var gameTypeLimits = _gameTypesStore[odd.DSpId, odd.DGtId ?? -1].FirstOrDefault();

            // A game type with no limits entry, or with a zero parlay limit, keeps the odd out of
            // parlays.
            return gameTypeLimits is null || gameTypeLimits.Parlays == decimal.Zero;
        }

        return false;
    }

    public int GetMaxParlayLegsValue()
    {
        // Largest NumTeams among parlay wager types; 0 when there are none, which makes every Add
        // hit the leg limit.
        return _wagerTypesStore[CWagerType.Parlay].MaxBy(type => type.NumTeams)?.NumTeams ?? 0;
    }
}
