using Microsoft.Extensions.Logging;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Helpers;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services
{
    /// <summary>
    /// Service to handle straight bets
    /// </summary>
    public class BetslipStraightService : IBetslipStraightService, IBetManagementService, IDisposable, IStored
    {
        private readonly IOddMovementService _oddMovementService;
        private readonly IParlayBuilder _parlayBuilder;
        private readonly IStorageSyncCoordinator _storageSync;
        private readonly IWagerTypesStore _wagerTypesStore;
        private readonly IBetCalculator _betCalculator;
        private readonly IAuthenticationLock _authenticationLock;
        private readonly ILogger<BetslipStraightService> _logger;
        private const string _betsStorageKey = "straight_bets";
        public ParlayBet? MainParlay { get; set; }
        List<Bet> IBetManagementService.Bets
        {
            get
            {
                var bets = new List<Bet>(StraightBets.Where(bet => !bet.Closed));
                // A parlay is offered as a bet only with at least two legs and while open; closed
                // singles are left out too.
                if (MainParlay != null && MainParlay.ParlayLegs >= 2 && !MainParlay.Closed)
                {
                    bets.Add(MainParlay);
                }
                return bets;
            }
            set
            {
                StraightBets.Clear();
                // The list is cleared even when the new value holds a non-straight bet, in which
                // case the slip ends up empty.
                if (value.All(bet => bet is StraightBet))
                    StraightBets.AddRange(value.Cast<StraightBet>());
            }
        }
        public List<StraightBet> StraightBets { get; set; } = [];
        public event EventHandler<StraightBet> BetAdded = delegate { };
        public event EventHandler<StraightBet> BetRemoved = delegate { };
        public event EventHandler<StraightBet> BetChanged = delegate { };
        public event EventHandler BetsChanged = delegate { };
        public event EventHandler<ParlayBet> MainParlayBetChanged = delegate { };
        public event EventHandler SavedToStorage = delegate { };
        public event EventHandler RestoredFromStorage = delegate { };
        public BetslipStraightService(IOddMovementService oddMovementService,
            IParlayBuilder parlayBuilder,
            IStorageSyncCoordinator storageSync,
            IWagerTypesStore wagerTypesStore,
            IBetCalculator betCalculator,
            IAuthenticationLock authenticationLock,
            ILogger<BetslipStraightService> logger)
        {
            _oddMovementService = oddMovementService;
            _parlayBuilder = parlayBuilder;

            // Subscribe to the service events, it will manage the main parlay and the states of the bets in it
            _oddMovementService.OddPushed += OddMovementService_OddPushed;
            _oddMovementService.OddPulled += OddMovementService_OddPulled;
            _oddMovementService.OddsCleared += OddMovementService_OddsCleared;
            _oddMovementService.OddsChanged += OddMovementService_OddsChanged;
            _oddMovementService.PushedOddsUpdated += OddMovementService_PushedOddsUpdated;

            _storageSync = storageSync;
            _wagerTypesStore = wagerTypesStore;
            _betCalculator = betCalculator;
            _authenticationLock = authenticationLock;
            _wagerTypesStore.WagerTypesChanged += WagerTypesStore_WagerTypesChanged;
            _logger = logger;

            // Both restore passes run at construction; the meaning of the boolean is decided by
            // the storage coordinator.
            _storageSync.RequestRestore(this, false);
            _storageSync.RequestRestore(this, true);
        }

        private void WagerTypesStore_WagerTypesChanged(object? sender, EventArgs e)
        {
            /// because the bet slip could have been built with the wager types set to watch mode,
            /// we need to rebuild it when the wager types change
            BuildParlay();
        }
        private void OddMovementService_OddsChanged(object? sender, Odd[] updatedOdds)
        {
            /// Update the straight bets with the new odds
            bool hasUpdatedBet = false;
            foreach (var updatedOdd in updatedOdds)
            {
                /// Find the bet holding the updated odd
                var bet = StraightBets.FirstOrDefault(bet => bet.Odd?.Equals(updatedOdd) == true);
                if (bet != null)
                {
                    bet.Odd = updatedOdd;
                    bet.LastOddVariation = updatedOdd.PriceVariation;
                    // A locked odd closes the bet, and an unlocked update reopens it.
                    bet.Closed = updatedOdd.IsOddLocked();
                    var betCalculation = _betCalculator.CalculateBet(bet);
                    if (!hasUpdatedBet)
                    {
                        hasUpdatedBet = true;
                    }
                    /// Notify that the bet has changed
                    BetChanged?.Invoke(this, betCalculation.Bet);

                    _storageSync?.RequestSave(this);
                }
            }

            /// If the parlay contains any of the updated odds, we need to rebuild it
            if (MainParlay != null)
            {
                // The parlay's own Odd and its ParlayOdds together are all its legs, so both are
                // checked against the updated odds.
                IEnumerable<Odd> parlayOdds = [MainParlay.Odd, .. MainParlay.ParlayOdds];
                // Check if the updated odds are part of the parlay
                if (updatedOdds.Join(parlayOdds, parlayOdd => parlayOdd, updatedOdd => updatedOdd, (parlayOdd, updatedOdd) => updatedOdd).Count() > 0)
                {
                    BuildParlay();
                }
            }
        }
        private void OddMovementService_OddsCleared(object? sender, EventArgs e)
        {
            // Clear all the bets when the odds are cleared
            ClearBets();
        }
        private void OddMovementService_OddPulled(object? sender, Odd e)
        {
            PullOdd(e);
        }
        private void PullOdd(Odd odd)
        {
            var bet = StraightBets.FirstOrDefault(bet => bet.Odd?.Equals(odd) == true);
            if (bet != null)
            {
                RemoveBet(bet);
            }
            if (_parlayBuilder.Remove(odd))
            {
                BuildParlay();
                BetsChanged?.Invoke(this, EventArgs.Empty);
            }
            _storageSync.RequestSave(this);
        }
        private void OddMovementService_OddPushed(object? sender, Odd e)
        {
            PushOdd(e);
        }
        private void OddMovementService_PushedOddsUpdated(object? sender, EventArgs e)
        {
            foreach (var pushedOdd in _oddMovementService.PushedOdds)
            {
                PushOdd(pushedOdd);
            }
        }
        private void PushOdd(Odd odd)
        {
            // Pushing an odd that already has a bet is ignored, so repeated push notifications do
            // not add duplicate bets or parlay legs.
            if (StraightBets.Any(bet => bet.Odd?.Equals(odd) == true))
            {
                return;
            }
            CreateBet(odd);
            _parlayBuilder.Add(odd);
            BuildParlay();
            _storageSync.RequestSave(this);
        }

        /// <summary>
        /// The existing parlay is merged in place of a new one, and the stored risk amount and open
        /// spots are passed only on restore, where they are not null.
        /// </summary>
        private void BuildParlay()
        {
            MainParlay = _parlayBuilder.BuildMerge(MainParlay, null, null);
            BetsChanged?.Invoke(this, EventArgs.Empty);
            MainParlayBetChanged?.Invoke(this, MainParlay);
        }
        /// <summary>
        /// Add a bet to the bet slip
        /// </summary>
        /// <param name="bet">The bet to add to the bet slip</param>
        public StraightBet? AddBet(StraightBet? bet)
        {
            if (bet == null || StraightBets.Contains(bet))
            {
                return null;
            }
            StraightBets.Add(bet);
            NotifyBetsChanged(true);
            return bet;
        }
        /// <summary>
        /// Create a bet from an odd
        /// </summary>
        /// <param name="odd">The odd to create the bet from</param>
        public StraightBet? CreateBet(Odd odd)
        {
            if (odd == null)
            {
                return null;
            }
            var bet = new StraightBet
            {
                Odd = odd
            };
            bet.WagerTypeId = _wagerTypesStore.GetWagerTypeIdForBet(bet);
            StraightBets.Add(bet);
            NotifyBetsChanged(true);
            // Pushing with true clears other odds in the movement service; the removal of this
            // slip's bets for them arrives back through its events.
            _oddMovementService?.PushOdd(odd, true); // Clear the other odds, because we are only allowing one bet per event id in the betslip
            return bet;
        }
        /// <summary>
        /// Notify the bets have changed
        /// </summary>
        /// <param name="requestSave">Whether to request a save</param>
        public void NotifyBetsChanged(bool requestSave)
        {
            BetsChanged?.Invoke(this, EventArgs.Empty);
            MainParlayBetChanged?.Invoke(this, MainParlay);
            if (requestSave)
            {
                _storageSync.RequestSave(this);
            }
        }
        /// <summary>
        /// Remove a bet from the bet slip
        /// </summary>
        /// <param name="bet">The bet to remove from the bet slip</param>
        public bool RemoveBet(StraightBet? bet)
        {
            if (bet == null || !StraightBets.Contains(bet))
            {
                return false;
            }
            StraightBets.Remove(bet);
            BetRemoved?.Invoke(this, bet);
            BetsChanged?.Invoke(this, EventArgs.Empty);
            if (bet.Odd != null)
            {
                // Pulling the odd raises OddPulled, which calls PullOdd; the bet is already gone
                // by then, so only the parlay leg is removed there.
                _oddMovementService?.PullOdd(bet.Odd, true);
            }
            return true;
        }
        /// <summary>
        /// Clear all the bets from the bet slip
        /// </summary>
        public bool ClearBets()
        {
            // With bets present, only the list is cleared and odds are pulled; the parlay reset
            // and the save are reached only when the list was already empty, through the
            // OddsCleared handler that pulling every odd raises.
            if (StraightBets.Count != 0)
            {
                StraightBets.Clear();
                BetsChanged?.Invoke(this, EventArgs.Empty);
                _oddMovementService?.PullAllOdds(true);
                return true;
            }
            _parlayBuilder.Clear();
            MainParlay = null;
            _storageSync.RequestSave(this);
            return false;
        }
        /// <summary>
        /// Dispose the BetslipStraightService
        /// </summary>
        public void Dispose()
        {
            _oddMovementService.OddPushed -= OddMovementService_OddPushed;
            _oddMovementService.OddPulled -= OddMovementService_OddPulled;
            _oddMovementService.OddsCleared -= OddMovementService_OddsCleared;
            _oddMovementService.OddsChanged -= OddMovementService_OddsChanged;
            _oddMovementService.PushedOddsUpdated -= OddMovementService_PushedOddsUpdated;
            _wagerTypesStore.WagerTypesChanged -= WagerTypesStore_WagerTypesChanged;
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Remove bets from the bet slip
        /// </summary>
        /// <param name="bets">The bets to remove from the bet slip</param>
        public void RemoveBets(IEnumerable<Bet> bets)
        {
            var removedBets = new List<Bet>();
            removedBets.AddRange(bets);

            // From here we remove all bets that needs to be remove, because they are single bets and not part of the parlay
            if (!bets.Any(bet => bet is ParlayBet))
            {
                if (MainParlay != null)
                {
                    // Singles that are legs of a parlay with a stake stay in the slip with their
                    // amounts reset, so the parlay keeps its legs.
                    if (MainParlay.RiskAmount > 0 || MainParlay.ToWinAmount > 0)
                    {
                        foreach (var bet in bets.Where(bet => bet is StraightBet).Cast<StraightBet>())
                        {
                            // Remove a bet from the betslip but is part of the parlay
                            if (MainParlay.Odd?.Equals(bet.Odd) == true || MainParlay.ParlayOdds.Any(parlayOdd => parlayOdd.Equals(bet.Odd)))
                            {
                                removedBets.Remove(bet);
                                bet.Reset();
                            }
                        }
                    }
                }
            }

            // Remove the main parlay from the bets to remove if it exists
            var removedParlay = bets.FirstOrDefault(bet => bet is ParlayBet);
            if (removedParlay is ParlayBet parlaySlip)
            {
                removedBets.Remove(removedParlay);
                IEnumerable<Odd?> slipOdds = [removedParlay.Odd, .. parlaySlip.ParlayOdds];
                foreach (var parlayOdd in slipOdds)
                {
                    if (parlayOdd != null)
                    {
                        var betSlip = StraightBets.FirstOrDefault(bet => bet.Odd?.Equals(parlayOdd) == true);
                        // User is cancelling out from the parlay and only left back the single bet on the betslip
                        if (betSlip != null && betSlip.RiskAmount <= 0 && betSlip.ToWinAmount <= 0)
                        {
                            _oddMovementService.PullOdd(parlayOdd, true);
                            _parlayBuilder.Remove(parlayOdd);
                            StraightBets.Remove(betSlip);
                            removedBets.Remove(betSlip);
                        }
                    }
                }
            }

            // We need to remove the odds from the odd movement service
            foreach (var removedBet in removedBets)
            {
                if (removedBet is StraightBet straightBet)
                {
                    StraightBets.Remove(straightBet);
                    if (removedBet.Odd != null)
                    {
                        // Bought points are cleared before the odd is pulled so the odd does not
                        // carry them if it is added again.
                        removedBet.Odd.BuyPoints = null;
                        _oddMovementService.PullOdd(removedBet.Odd, true);
                        _parlayBuilder.Remove(removedBet.Odd);
                    }
                }
            }
            // The parlay's amounts are reset before it is rebuilt from the remaining legs.
            MainParlay?.Reset();

            BuildParlay();
            BetsChanged?.Invoke(this, EventArgs.Empty);
            _storageSync.RequestSave(this);
        }
        /// <summary>
        /// Remove a bet from the bet slip
        /// </summary>
        /// <param name="bet">The bet to remove from the bet slip</param>
        public bool RemoveBet(Bet bet)
        {
            if (bet is not StraightBet straightBet)
            {
                return false;
            }
            StraightBets.Remove(straightBet);
            if (straightBet.Odd != null)
            {
                straightBet.Odd.BuyPoints = null;
                _oddMovementService.PullOdd(straightBet.Odd, true);
                _parlayBuilder.Remove(straightBet.Odd);
            }
            BuildParlay();
            BetsChanged?.Invoke(this, EventArgs.Empty);
            _storageSync.RequestSave(this);
            return true;
        }
        public bool StraightBetWithBuyPoints()
        {
            // True when any single carries a positive number of bought points; a null odd or null
            // buy points counts as none.
            return StraightBets.Any(b => b.Odd?.BuyPoints?.Points > 0);
        }

        /// <summary>
        /// Save the bet slip to storage
        /// </summary>
        public async Task SaveToStorageAsync(ISecureStorageService secureStorage, IUserService userService)
        {
            // Key layout: guest bets use "straight_bets_default", a user with id 42 uses
            // "straight_bets_42". Restore reads the same pattern, so the two must change together.
            var betsStorageUser = userService.IsAuthenticated ? $"{_betsStorageKey}_{userService.User?.Id ?? 0}" : $"{_betsStorageKey}_default";
            // The guest parlay keys carry no "_default" suffix, unlike the guest bets key;
            // RestoreParlayBet reads these exact names.
            string parlayValueDefaultKey = userService.IsAuthenticated ? $"{_betsStorageKey}_{userService.User.Id}_parlay_value" : $"{_betsStorageKey}_parlay_value";
            string parlayOpenSpotsDefaultKey = userService.IsAuthenticated ? $"{_betsStorageKey}_{userService.User.Id}_parlay_openspots" : $"{_betsStorageKey}_parlay_openspots";

            // We need the odds to be serialized without circular references so we map them to a new list with the data safe to serialize
            await secureStorage.SetValueAsync(betsStorageUser, StraightBets.Select(bet => bet with
            {
                Odd = bet.Odd?.RemoveOddRedundancyReferences()
            }).ToList());
            await secureStorage.SetValueAsync(parlayValueDefaultKey, MainParlay?.RiskAmount ?? 0);
            await secureStorage.SetValueAsync(parlayOpenSpotsDefaultKey, MainParlay?.OpenSpots ?? 0);
            SavedToStorage?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Restore the bet slip from storage using the secure storage service
        /// </summary>
        public async Task RestoreFromStorageAsync(ISecureStorageService secureStorage, IUserService userService)
        {
            _logger.LogInformation("Starting restoring from storage. The current auth state: {authState}", userService.IsAuthenticated);
            string straightBetsDefaultKey = $"{_betsStorageKey}_default";
            var keysToSearch = new List<string>(1)
            {
                straightBetsDefaultKey,
            };
            if (userService.IsAuthenticated)
            {
                keysToSearch.Add($"{_betsStorageKey}_{userService.User?.Id ?? 0}");
            }
            // The list is replaced and all pushed odds are pulled without notifying, so restoring
            // twice (guest pass, then user pass) starts from an empty slip each time.
            StraightBets = [];
            // Notification is deferred to the single NotifyChange call after the restore, instead
            // of one event per odd.
            _oddMovementService.PullAllOdds(false);
            foreach (var key in keysToSearch)
            {
                // For a signed-in user the guest key is popped, so guest bets move into the user's
                // slip once and are not restored again; the user key is only read. Guest keys come
                // first, so a user-key bet on the same odd is skipped as a duplicate.
                await RestoreStraightBets(secureStorage, key, userService, userService.IsAuthenticated && key == straightBetsDefaultKey);
            }
            await RestoreParlayBet(secureStorage, userService);
            _oddMovementService.NotifyChange();
            RestoredFromStorage?.Invoke(this, EventArgs.Empty);
            NotifyBetsChanged(true);
        }

        /// <summary>
        /// Restore the parlay bet from storage
        /// </summary>
        private async Task RestoreParlayBet(ISecureStorageService secureStorage, IUserService userService)
        {
            var parlayValueKey = $"{_betsStorageKey}_parlay_value";
            var parlayOpenSpotsKey = $"{_betsStorageKey}_parlay_openspots";
            // Guest parlay values are popped only while the authentication lock is not held; while
            // it is held they are read and left in storage.
            var (parlayValue, parlayOpenSpots) = await GetParlayValuesAsync(secureStorage, parlayValueKey, parlayOpenSpotsKey, !_authenticationLock.IsLocked);

            // Check if the logged in user is the same as the user in the storage, subject to just one user per platform
            if ((parlayValue == null || parlayValue == 0) && userService.IsAuthenticated)
            {
                parlayValueKey = $"{_betsStorageKey}_{userService.User.Id}_parlay_value";
                parlayOpenSpotsKey = $"{_betsStorageKey}_{userService.User.Id}_parlay_openspots";
                (parlayValue, parlayOpenSpots) = await GetParlayValuesAsync(secureStorage, parlayValueKey, parlayOpenSpotsKey);
            }
            // The builder is refilled from the odds the movement service now holds as pushed,
            // which at this point are the odds restored above, so the parlay matches the restored
            // singles.
            _parlayBuilder.Clear();
            _parlayBuilder.AddRange(_oddMovementService.PushedOdds);
            MainParlay = _parlayBuilder.BuildMerge(MainParlay, parlayValue, parlayOpenSpots);
        }

        /// <summary>
        /// Get the parlay values from storage
        /// </summary>
        private static async Task<(decimal? parlayValue, int? parlayOpenSpots)> GetParlayValuesAsync(ISecureStorageService secureStorage, string parlayValueKey, string parlayOpenSpotsKey, bool popValues = true)
        {
            // Popping removes the value after reading it, so a popped value is restored only once.
            decimal? parlayValue = popValues ? await secureStorage.PopValueAsync<decimal?>(parlayValueKey) : await secureStorage.GetValueAsync<decimal?>(parlayValueKey);
            int? parlayOpenSpots = popValues ? await secureStorage.PopValueAsync<int?>(parlayOpenSpotsKey) : await secureStorage.GetValueAsync<int?>(parlayOpenSpotsKey);
            return (parlayValue, parlayOpenSpots);
        }

        /// <summary>
        /// Restore the straight bets from storage
        /// </summary>
        /// <param name="secureStorage">The secure storage service</param>
        /// <param name="straightKey">The storage key for the straight bets</param>
        /// <param name="userService">The user service</param>
        /// <param name="popValue">Whether or not to pop the value from storage</param>
        private async Task RestoreStraightBets(ISecureStorageService secureStorage, string straightKey, IUserService userService, bool popValue = false)
        {
            // Storage can return null, so we have to handle it as nullable
            var savedBets = popValue ? await secureStorage.PopValueAsync<List<StraightBet>>(straightKey) : await secureStorage.GetValueAsync<List<StraightBet>>(straightKey);
            var savedBetsSafeAccess = savedBets ?? [];
            foreach (var bet in savedBetsSafeAccess)
            {
                // The StraightBets are stored as a whole list of bets, once restored we use them in our collection
                if (!StraightBets.Any(b => b.Odd?.Equals(bet.Odd) == true))
                {
                    Odd? odd;
                    try
                    {
                        // Any failure fetching the current odd is treated like a missing odd: the
                        // bet is restored but closed, and its odd is not pushed.
                        odd = await _oddMovementService.GetOddUpdateAsync(bet.Odd);
                    }
                    catch
                    {
                        odd = null;
                    }
                    bet.Closed = odd == null;
                    if (odd != null)
                    {
                        bet.Odd = odd;
                        _oddMovementService.PushOdd(bet.Odd, false);
                        // The odd was store from a non authenticated user, so we need to update it to the authenticated user
                        if (userService.IsAuthenticated)
                        {
                            // The wager type is looked up again because a bet saved as a guest may
                            // map to a different wager type once a user is signed in.
                            bet.WagerTypeId = _wagerTypesStore.GetWagerTypeIdForBet(bet);
                        }
                    }
                    // Every restored bet is recalculated, closed ones included, before it is
                    // added.
                    _betCalculator.CalculateBet(bet);
                    StraightBets.Add(bet);
                }
            }
        }
    }
}
