/*
 * Places bets through the wagering service, keeps each accepted request in a concurrent map keyed
 * by transaction id, and saves those pending bets per user in secure storage. PlaceBetsAsync sends
 * one request per bet, grouped by live flag, unless every bet is an if-bet; then PlaceIfBetsAsync
 * sends them all as one request. Accepted requests feed GetPendingForConfirmation, whose bets
 * SaveToStorageAsync strips and sorts by bet type before writing. PendingForConfirmationChanged
 * follows placement or removal only while display is allowed, but the allow and disallow toggles
 * and restore always raise it.
 */
using AutoMapper;
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Exceptions;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Helpers;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services;

public class BettingService : IBettingService, IStored
{
    private const string _pendingBetsBaseKey = "pending_bets";

    private readonly IWageringService<CreateWagerRequest[]> _wageringService;
    private readonly IMapper _mapper;
    private readonly IUserService _userService;
    private readonly IStorageSyncCoordinator _storageSync;
    private readonly ILogger<BettingService> _logger;
    private readonly ICache<Guid, List<Bet>> _cache;
    private readonly IWagerTypesStore _wagerTypesStore;
    /// <summary>
    /// Accepted requests keyed by transaction id; TryAdd leaves an existing entry untouched if an
    /// id repeats. Entries leave only through PullBetRequest, RemovePendingForConfirmationBet or
    /// ClearBetRequests.
    /// </summary>
    private readonly ConcurrentDictionary<Guid, BetRequest> _requests = [];

    /// <summary>
    /// Assigned only by RestoreFromStorageAsync, with the bets read back from storage.
    /// </summary>
    private List<Bet> _pendingForConfirmation = [];

    /// <summary>
    /// Gates the event raised by TriggerChangeEvent; changed only by the allow and disallow
    /// methods.
    /// </summary>
    public bool DisplayPendingForConfirmation { get; private set; }

    public event EventHandler<Guid[]> BetsPlaced = delegate { };
    public event EventHandler<Guid> BetRequestStateCreated = delegate { };
    public event EventHandler<Guid> BetRequestStateChanged = delegate { };
    public event EventHandler PendingForConfirmationChanged = delegate { };
    public event EventHandler SavedToStorage = delegate { };
    public event EventHandler RestoredFromStorage = delegate { };

    public BettingService(
        IWageringService<CreateWagerRequest[]> wageringService,
        IMapper mapper,
        IUserService userService,
        IStorageSyncCoordinator storageSync,
        ILogger<BettingService> logger,
        ICache<Guid, List<Bet>> cache,
        IWagerTypesStore wagerTypesStore)
    {
        _wagerTypesStore = wagerTypesStore;
        _wageringService = wageringService;
        _mapper = mapper;
        _userService = userService;
        _storageSync = storageSync;
        _logger = logger;
        _cache = cache;

        // Requested after every field is assigned, since the coordinator is handed this instance
        // and may call back into it.
        _storageSync.RequestRestore(this, true);
    }

    /// <summary>
    /// DistinctBy keeps the first type for each id, so ToDictionary never meets a duplicate key;
    /// for ids 1, 1, 2 the map has keys 1 and 2, and key 1 takes the first description. A null
    /// WagerTypes gives an empty map.
    /// </summary>
    public Task<Dictionary<int, BetMap>> GetBetMapsAsync(CancellationToken cancellationToken = default) =>
        Task.FromResult((_wagerTypesStore.WagerTypes ?? []).DistinctBy(type => type.WagerTypeId)
            .ToDictionary(type => type.WagerTypeId, type => new BetMap(type.WagerTypeId, type.Description)));

    public Task<IEnumerable<BetRequest>> GetActiveBetRequestsAsync() =>
        Task.FromResult(_requests.Values.AsEnumerable());

    public Task<BetRequest?> GetBetRequestStateAsync(Guid transactionId)
    {
        if (!_requests.TryGetValue(transactionId, out var ticket))
        {
            return Task.FromResult<BetRequest?>(null);
        }
        return Task.FromResult<BetRequest?>(ticket);
    }

    /// <summary>
    /// Unlike GetBetRequestStateAsync, a found entry is removed, so a second pull with the same id
    /// returns null; no change event is raised.
    /// </summary>
    public BetRequest? PullBetRequest(Guid transactionId)
    {
        if (!_requests.TryGetValue(transactionId, out var ticket))
        {
            return null;
        }
        _requests.TryRemove(transactionId, out _);
        return ticket;
    }

    /// <summary>
    /// Empties the map without raising the change event or requesting a save.
    /// </summary>
    public void ClearBetRequests()
    {
        _requests.Clear();
    }

    public async Task<bool> PlaceBetsAsync(List<Bet> bets)
    {
        // Checked before the count, so an unauthenticated caller gets the exception even for an
        // empty list.
        if (!_userService.IsAuthenticated)
        {
            throw new UserNotAuthenticatedException();
        }
        if (bets.Count == 0)
        {
            return false;
        }
        // Only a list made entirely of if-bets takes the combined path; a mix that holds some
        // if-bets is mapped bet by bet below.
        if (bets.TrueForAll(static bet => bet is IfBet))
        {
            return await PlaceIfBetsAsync(bets);
        }

        // Maps each transaction id to its source bet, so an accepted group can find its bets
        // again.
        var betRequestDefinitions = new Dictionary<Guid, Bet>();

        // Grouping by IsLive gives at most two wagering calls; two live bets and one prematch bet
        // make one call with two requests and one call with one.
        var queries = bets
            .Select(bet =>
            {
                CreateWagerRequest request = _mapper.Map<CreateWagerRequest>(bet);
                request.IdPlayer = _userService.User.Id;
                // Add throws if two mapped requests share a transaction id; ToList runs this
                // mapping, so such a throw leaves before any group is sent.
                betRequestDefinitions.Add(request.IdTransaction, bet);
                request.IsLive = bet.IsLive;
                return request;
            })
            .GroupBy(request => request.IsLive)
            .ToList();

        if (queries.Count == 0)
        {
            return false;
        }

        List<Guid> placedIds = [];
        foreach (var grouping in queries)
        {
            try
            {
                // A null result fails only this group, as a throw does below; groups already
                // recorded stay placed.
                WageringRequestResult? acceptedBets = await _wageringService.PlaceBetAsync(_userService.User.Id, [.. grouping]);
                if (acceptedBets == null)
                {
                    continue;
                }
                // Create a list of betting requests for the Open Bets process, for this group's bets
                foreach ((Guid requestId, Bet bet) in betRequestDefinitions.Where(definition => grouping.Any(request => request.IdTransaction == definition.Key)))
                {
                    // Each accepted bet becomes its own single-bet request, stored in the map and
                    // the cache under its own transaction id.
                    _requests.TryAdd(requestId, new BetRequest
                    {
                        BetsPlaced = [bet],
                        RequestId = requestId,
                        Placed = true,
                    });
                    _cache.Add(requestId, [bet]);
                    placedIds.Add(requestId);
                }
            }
            catch (Exception ex)
            {
                // A failed group is only logged, and the remaining groups are still sent.
                _logger.LogError("Error placing bet. Error message: {errorMessage}", ex.Message);
            }
        }

        // Requested whether or not any group was accepted.
        _storageSync.RequestSave(this);
        if (DisplayPendingForConfirmation == true)
        {
            TriggerChangeEvent();
        }
        if (placedIds.Count > 0)
        {
            // Only the ids of groups the wagering service accepted are announced.
            BetsPlaced?.Invoke(this, [.. placedIds]);
        }
        // True when at least one group was accepted, even if another group failed.
        return placedIds.Count > 0;
    }

    /// <summary>
    /// Maps the whole if-bet chain into one request, so one transaction id covers every bet. The
    /// stored BetRequest holds copies whose Id is that transaction id, while the cache gets the
    /// bets as passed in. A null result or a throw returns false, with no save requested.
    /// </summary>
    private async Task<bool> PlaceIfBetsAsync(List<Bet> bets)
    {
        IEnumerable<IfBet> ifBets = bets.Cast<IfBet>();

        CreateWagerRequest wagerRequest = _mapper.Map<CreateWagerRequest>(ifBets);
        wagerRequest.IdPlayer = _userService.User.Id;

        CreateWagerRequest[] wagerRequests = [wagerRequest];
        try
        {
            WageringRequestResult? acceptedBets = await _wageringService.PlaceBetAsync(_userService.User.Id, wagerRequests);
            if (acceptedBets == null)
            {
                return false;
            }

            var betRequest = new BetRequest
            {
                BetsPlaced = [.. bets.Select(bet => bet with { Id = wagerRequest.IdTransaction })],
                RequestId = wagerRequest.IdTransaction,
                Placed = true,
            };
            _requests.TryAdd(betRequest.RequestId, betRequest);
            _cache.Add(betRequest.RequestId, bets);
            _storageSync.RequestSave(this);
            TriggerChangeEvent();
            BetsPlaced?.Invoke(this, [betRequest.RequestId]);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("Error while placing bets. Error message: {errorMessage}", ex.Message);
        }
        return false;
    }

    /// <summary>
    /// Flattens the bets of every stored request; an empty map gives an empty list.
    /// </summary>
    public List<Bet> GetPendingForConfirmation()
    {
        List<Bet> bets = [];
        foreach (KeyValuePair<Guid, BetRequest> request in _requests)
        {
            bets.AddRange(request.Value.BetsPlaced);
        }
        return bets;
    }

    public bool ExistPendingForConfirmationBet(Guid transactionId) => _requests.ContainsKey(transactionId);

    /// <summary>
    /// Like PullBetRequest, but raises the gated change event after removing; an unknown id returns
    /// null and raises nothing.
    /// </summary>
    public BetRequest? RemovePendingForConfirmationBet(Guid transactionId)
    {
        if (!_requests.TryGetValue(transactionId, out BetRequest? request))
        {
            return null;
        }
        _requests.TryRemove(transactionId, out _);
        TriggerChangeEvent();
        return request;
    }

    /// <summary>
    /// Raises the change event directly, so listeners hear of the toggle itself whatever the
    /// previous value.
    /// </summary>
    public void AllowDisplayPendingForConfirmation()
    {
        DisplayPendingForConfirmation = true;
        PendingForConfirmationChanged?.Invoke(this, EventArgs.Empty);
    }

    public void DisallowDisplayPendingForConfirmation()
    {
        DisplayPendingForConfirmation = false;
        PendingForConfirmationChanged?.Invoke(this, EventArgs.Empty);
    }

    private void TriggerChangeEvent()
    {
        if (!DisplayPendingForConfirmation)
        {
            return;
        }
        PendingForConfirmationChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Storage shape that splits bets into one typed list for each of five concrete bet classes.
    /// </summary>
    private record PendingBetsPod
    {
        public List<StraightBet> StraightBets { get; set; } = [];
        public List<ParlayBet> ParlayBets { get; set; } = [];
        public List<RoundRobinBet> RoundRobinBets { get; set; } = [];
        public List<TeaserBet> TeaserBets { get; set; } = [];
        public List<IfBet> IfBets { get; set; } = [];

        public void Deploy(List<Bet> bets)
        {
            foreach (Bet bet in bets)
            {
                // Matches the exact runtime type, so a bet of any other type, a subclass of these
                // five included, is dropped from the saved data.
                Type type = bet.GetType();
                if (type == typeof(StraightBet))
                {
                    StraightBets.Add((StraightBet)bet);
                    continue;
                }
                if (type == typeof(ParlayBet))
                {
                    ParlayBets.Add((ParlayBet)bet);
                    continue;
                }
                if (type == typeof(RoundRobinBet))
                {
                    RoundRobinBets.Add((RoundRobinBet)bet);
                    continue;
                }
                if (type == typeof(TeaserBet))
                {
                    TeaserBets.Add((TeaserBet)bet);
                    continue;
                }
                if (type == typeof(IfBet))
                {
                    IfBets.Add((IfBet)bet);
                    continue;
                }
            }
        }

        public List<Bet> UnDeploy()
        {
            // Rebuilds one list in straight, parlay, teaser, if, round-robin order, so the order
            // across types is not kept; a saved [parlay, straight] comes back as [straight,
            // parlay].
            List<Bet> acc = [];
            acc.AddRange(StraightBets);
            acc.AddRange(ParlayBets);
            acc.AddRange(TeaserBets);
            acc.AddRange(IfBets);
            acc.AddRange(RoundRobinBets);
            return acc;
        }
    }

    /// <summary>
    /// Writes nothing for an unauthenticated user; otherwise stores the current pending bets under
    /// a per-user key and raises SavedToStorage.
    /// </summary>
    public async Task SaveToStorageAsync(ISecureStorageService secureStorageService, IUserService userService)
    {
        if (userService.IsAuthenticated == false)
        {
            return;
        }

        // Odd references are stripped before serialization, and parlay bets have each of their
        // parlay odds stripped as well, as teaser bets have their teaser odds. A teaser's points,
        // keyed by odd, are not saved: only the slip reads them, and a placed bet has left it.
        var pendingBets = GetPendingForConfirmation().Select(bet =>
        {
            // The stripped odd goes into a with-copy, so the record held in the map keeps its own
            // Odd property.
            var strippedBet = bet with
            {
                Odd = bet.Odd == null ? null : bet.Odd.RemoveOddRedundancyReferences()
            };

            if (strippedBet is TeaserBet teaserBet)
            {
                return teaserBet with
                {
                    TeaserOdds = [.. teaserBet.TeaserOdds.Select(odd => odd.RemoveOddRedundancyReferences())],
                    Points = []
                };
            }

            if (strippedBet is not ParlayBet parlayBet)
            {
                return strippedBet;
            }

            return parlayBet with
            {
                ParlayOdds = [.. parlayBet.ParlayOdds.Select(odd => odd.RemoveOddRedundancyReferences())]
            };
        }).ToList();

        var pendingBetsPod = new PendingBetsPod();
        pendingBetsPod.Deploy(pendingBets);
        // Built as the base key, an underscore and the user id; restore builds the same key, so
        // saved bets are read back only for the same user.
        string key = $"{_pendingBetsBaseKey}_{userService.User?.Id}";
        await secureStorageService.SetValueAsync(key, pendingBetsPod);
        SavedToStorage?.Invoke(this, EventArgs.Empty);
    }

    public async Task RestoreFromStorageAsync(ISecureStorageService secureStorageService, IUserService userService)
    {
        if (userService.IsAuthenticated == false)
        {
            return;
        }

        string key = $"{_pendingBetsBaseKey}_{userService.User?.Id}";
        // When nothing is stored, the restored list keeps its previous value, and both events
        // below are still raised.
        PendingBetsPod? pendingBetsPod = await secureStorageService.GetValueAsync<PendingBetsPod>(key);
        if (pendingBetsPod != null)
        {
            _pendingForConfirmation = pendingBetsPod.UnDeploy();
        }
        PendingForConfirmationChanged?.Invoke(this, EventArgs.Empty);
        RestoredFromStorage?.Invoke(this, EventArgs.Empty);
    }
}
