/*
 * Keeps a round-robin selection of odds in step with the odds that the odd movement service has
 * pushed, and turns that selection into bets. Pushed, pulled, cleared and updated odds arrive
 * through the service's events. Each odd is checked by CanBeAdded before it joins RoundRobinOdds.
 * GenerateBets then rebuilds MainParlay through the parlay builder and adds one RoundRobinBet for
 * each combination size. RoundRobinOdds, RoundRobinBets, Bets, MainParlay and the parlay builder's
 * contents are shared state, and every change path ends by raising RoundRobinOddsChanged and/or
 * BetsChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Helpers;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services
{
    public class RoundRobinService : IRoundRobinService, IBetManagementService
    {
        private readonly IOddMovementService _oddMovementService;
        private readonly IParlayBuilder _parlayBuilder;
        private readonly IParlayCriteriaSet _parlayCriteriaSet;
        private readonly IWagerTypesStore _wagerTypesStore;
        public ParlayBet MainParlay { get; set; }
        public List<Odd> RoundRobinOdds { get; set; } = new List<Odd>();
        public List<RoundRobinBet> RoundRobinBets { get; set; } = new List<RoundRobinBet>();
        public List<Bet> Bets { get; set; } = new List<Bet>();
        /// <summary>
        /// Both events start with an empty handler, so they always have at least one subscriber.
        /// </summary>
        public event EventHandler<List<Odd>> RoundRobinOddsChanged = (a, b) => { };

        public event EventHandler BetsChanged = (a, b) => { };

        public bool CanRoundRobin => _oddMovementService.PushedOdds.Count > 0;

        public bool AllOddsIncluded => RoundRobinOdds.Count == _oddMovementService.PushedOdds.Count;

        public bool MaxCapacity => RoundRobinOdds.Count >= _parlayBuilder.GetMaxParlayLegsValue();
        /// <summary>
        /// TrueForAll returns true on an empty list, so an empty selection counts as live betting.
        /// </summary>
        public bool IsLiveBetting => RoundRobinOdds.TrueForAll(odd => odd.Market?.Fixture?.IsLive == true);

        public RoundRobinService(
            IOddMovementService oddMovementService,
            IParlayBuilder parlayBuilder,
            IParlayCriteriaSet parlayCriteriaSet,
            IWagerTypesStore wagerTypesStore)
        {

            // The parlay builder and the other dependencies are stored before
            // InitializeRoundRobinOdds runs, because that method uses them at once.
            _oddMovementService = oddMovementService;
            _oddMovementService.OddPushed += OddMovementService_OddPushed;
            _oddMovementService.OddPulled += OddMovementService_OddPulled;
            _oddMovementService.OddsCleared += OddMovementService_OddsCleared;
            _oddMovementService.OddsChanged += OddMovementService_OddsChanged;
            _oddMovementService.PushedOddsUpdated += OddMovementService_PushedOddsUpdated;
            _parlayCriteriaSet = parlayCriteriaSet;
            _wagerTypesStore = wagerTypesStore;
            _parlayBuilder = parlayBuilder;
            InitializeRoundRobinOdds();
        }

        /// <summary>
        /// Rebuilds the selection from every pushed odd, holding back bets and change events until
        /// the whole list is in, then generates bets and raises the change once.
        /// </summary>
        void OddMovementService_PushedOddsUpdated(object sender, EventArgs e)
        {
            RoundRobinOdds.Clear();

            foreach (var pushedOdd in _oddMovementService.PushedOdds)
            {
                AddRoundRobinFromOdd(pushedOdd, false, false);
            }

            GenerateBets();
            RoundRobinOddsChanged?.Invoke(this, RoundRobinOdds);
        }
        void OddMovementService_OddsChanged(object sender, Odd[] updatedOdds)
        {
            // The join uses Odd's default equality to count the updated odds that are also in the
            // selection; updates that touch none of them cause no rebuild and no event.
            var oddsCount = updatedOdds.Join(RoundRobinOdds, roundRobinOdd => roundRobinOdd, updatedOdd => updatedOdd, (roundRobinOdd, updatedOdd) => updatedOdd).Count();

            if (oddsCount > 0)
            {
                GenerateBets();
                RoundRobinOddsChanged?.Invoke(this, RoundRobinOdds);
            }
        }

        void OddMovementService_OddsCleared(object sender, EventArgs e)
        {
            // The builder is emptied first so that legs from the old selection are not carried
            // into the rebuilt parlay.
            _parlayBuilder.Clear();
            InitializeRoundRobinOdds();
            RoundRobinOddsChanged?.Invoke(this, RoundRobinOdds);
        }

        void InitializeRoundRobinOdds()
        {
            RoundRobinOdds.Clear();
            RoundRobinBets.Clear();
            RoundRobinOdds = new List<Odd>();

            foreach (var pushedOdd in _oddMovementService.PushedOdds)
            {
                // Odds are checked in pushed order against those already accepted, so when two
                // pushed odds conflict, the earlier one is kept.
                var canBeAdded = CanBeAdded(pushedOdd);

                if (canBeAdded.Value)
                {
                     RoundRobinOdds.Add(pushedOdd);
                }
            }

            _parlayBuilder.AddRange(RoundRobinOdds);

            MainParlay = _parlayBuilder.BuildMerge(MainParlay);

            GenerateBets();
        }

        void OddMovementService_OddPulled(object sender, Odd e)
        {
            RemoveRoundRobinFromOdd(e);
        }

        void OddMovementService_OddPushed(object sender, Odd e)
        {
            AddRoundRobinFromOdd(e, triggerChangeEvent: true);
        }


        /// <summary>
        /// Passing generateBets false lets a caller add many odds and call GenerateBets once at the
        /// end, as the PushedOddsUpdated handler does.
        /// </summary>
        private void AddRoundRobinFromOdd(Odd newOdd, bool generateBets = true, bool triggerChangeEvent = true)
        {
            var canBeAdded = CanBeAdded(newOdd);

            if (!canBeAdded.Value)
            {
                // A rejected odd still raises the change when asked, so listeners can refresh even
                // though nothing was added.
                if (triggerChangeEvent)
                    RoundRobinOddsChanged?.Invoke(this, RoundRobinOdds);

                return;
            }

            RoundRobinOdds.Add(newOdd);
            _parlayBuilder.Add(newOdd);
            MainParlay = _parlayBuilder.BuildMerge(MainParlay);

            if (generateBets)
            {
                GenerateBets();
            }

            if (triggerChangeEvent)
            {
                RoundRobinOddsChanged?.Invoke(this, RoundRobinOdds);
            }
        }

        /// <summary>
        /// Checks run in a fixed order: duplicate, locked, parlay limit, pairwise criteria against
        /// each selected odd, then max legs. The first check that fails decides the error. The
        /// duplicate case returns a bare false with no error code. A criteria conflict names the
        /// first selected odd it clashes with, as contestant;line;price.
        /// </summary>
        public ValueResult<bool, string> CanBeAdded(Odd odd)
        {
            if (RoundRobinOdds.Contains(odd))
                return false;

            if (odd.IsOddLocked(odd.Market?.Type))
                return new ValueResult<bool, string>() { Value = false, Errors = ["ODD_LOCKED"] };

            if (_parlayBuilder.IsLimited(odd))
                return new ValueResult<bool, string>() { Value = false, Errors = ["CANNOT_PARLAY_ALL"] };

            foreach (var roundRobinOdd in RoundRobinOdds)
            {
                var criteriaResult = _parlayCriteriaSet.ApplyCriteria(odd, roundRobinOdd);

                if (criteriaResult.Value == false)
                {
                    return new ValueResult<bool, string>
                    {
                        Value = false,
                        Errors = ["CANNOT_PARLAY_WITH:" +
                                  $"{roundRobinOdd.Contestant?.Name};" +
                                  $"{roundRobinOdd.LineDisplayValue};" +
                                  $"{roundRobinOdd.Price.GetPriceDisplayValue()}"]
                    };
                }
            }

            // Because of this check, with a max of 4 legs a fifth odd is refused with
            // MAX_PICKS_PARLAY even when every other check passes.
            if (RoundRobinOdds.Count >= _parlayBuilder.GetMaxParlayLegsValue())
                return new ValueResult<bool, string>() { Value = false, Errors = ["MAX_PICKS_PARLAY"] };

            return true;
        }

        private void RemoveRoundRobinFromOdd(Odd oddToRemove)
        {
            // An odd that is not in the selection is ignored, with no rebuild and no event.
            if (!RoundRobinOdds.Contains(oddToRemove))
            {
                return;
            }

            RoundRobinOdds.Remove(oddToRemove);
            _parlayBuilder.Remove(oddToRemove);

            MainParlay = _parlayBuilder.BuildMerge(MainParlay);

            GenerateBets();

            RoundRobinOddsChanged?.Invoke(this, RoundRobinOdds);
        }

        public bool AddRoundRobinItem(Odd odd)
        {
            // The check result is taken before the add, because once the odd is added, CanBeAdded
            // would reject it as a duplicate.
            var added = CanBeAdded(odd).Value;
            AddRoundRobinFromOdd(odd, true, true);
            return added;
        }

        public bool RemoveRoundRobinItem(Odd odd)
        {
            RemoveRoundRobinFromOdd(odd);
            return true;
        }

        /// <summary>
        /// Rebuilds everything from RoundRobinOdds: MainParlay is always the first entry in Bets,
        /// followed by one RoundRobinBet for each size from 2 up to count minus 1. For example,
        /// with 4 odds the loop runs for i = 2 and i = 3, so Bets holds 3 entries. With 2 or fewer
        /// odds, Bets holds only the main parlay.
        /// </summary>
        private void GenerateBets()
        {
            RoundRobinBets.Clear();
            Bets.Clear();
            // The builder is cleared and refilled so it holds exactly the current selection,
            // whatever earlier add and remove calls left in it.
            _parlayBuilder.Clear();
            _parlayBuilder.AddRange(RoundRobinOdds);



            MainParlay = _parlayBuilder.BuildMerge(MainParlay);
            Bets.Add(MainParlay);

            for (var i = 2; i < RoundRobinOdds.Count; i++)
            {
                var roundRobinBet = new RoundRobinBet
                {
                    Odd = RoundRobinOdds.First(),
                    ParlayOdds = RoundRobinOdds.Skip(1).ToList(),
                    RoundRobinCombinations = i,
                    RoundRobinCombinationsPossible = MathHelpers.CalculateRoundRobinCombinations(RoundRobinOdds.Count, i)
                };

                // The wager type is looked up only after the bet's odds and combination size are
                // set, since the lookup receives the whole bet.
                roundRobinBet.WagerTypeId = _wagerTypesStore.GetWagerTypeIdForBet(roundRobinBet);

                RoundRobinBets.Add(roundRobinBet);
                Bets.Add(roundRobinBet);
            }

            BetsChanged?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyChange()
        {
            RoundRobinOddsChanged?.Invoke(this, RoundRobinOdds);
            BetsChanged?.Invoke(this, EventArgs.Empty);
        }

        public static bool RemoveBet(Bet bet) { return true; }

        public void RemoveBets(IEnumerable<Bet> bets)
        {
            // When the caller removes as many bets as exist, this is treated as removing all of
            // them: the selection is emptied and each odd is pulled back from the odd movement
            // service.
            if (bets.Count() == Bets.Count)
            {
                RoundRobinBets.Clear();
                Bets.Clear();
                var odds = new Odd[RoundRobinOdds.Count];

                // The odds are copied before the list is cleared so they can still be pulled
                // afterwards. If pulling raises OddPulled, RemoveRoundRobinFromOdd finds the odd
                // already gone and returns early.
                RoundRobinOdds.CopyTo(odds);

                RoundRobinOdds.Clear();

                _parlayBuilder.Clear();

                MainParlay?.Reset();

                MainParlay = _parlayBuilder.BuildMerge(MainParlay);

                foreach (var odd in odds)
                {
                    _oddMovementService.PullOdd(odd, triggerEvent: true);
                }
            }
            else
            {
                foreach (var bet in bets)
                {
                    // Removing only some bets resets them in place and leaves the selection
                    // unchanged.
                    bet.Reset();
                }
            }
            NotifyChange();
        }

        /// <summary>
        /// Regenerates the bets so they reflect the current odds after a buy-points choice, and
        /// always reports success.
        /// </summary>
        public bool SelectBuyPoints()
        {
            GenerateBets();
            RoundRobinOddsChanged?.Invoke(this, RoundRobinOdds);

            return true;
        }
    }
}
