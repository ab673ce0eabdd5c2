/*
 * ParlayBet is a Bet whose wager type is always Parlay and which adds extra odds to the main Odd.
 * It counts legs against MaximumParlayLegs. SetMaximumParlayLegs should run before SetOpenSpots,
 * because the cap starts at 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models
{
    public record ParlayBet : Bet
    {
        public ParlayBet()
        {
            WagerType = SDK.DTO.Types.CWagerType.Parlay;
        }

        public required List<Odd> ParlayOdds { get; set; }
        /// <summary>
        /// Example: an unlocked main Odd, 3 parlay odds with one locked, and 1 open spot give 1+2+1
        /// = 4. A null Odd adds 0.
        /// </summary>
        public int ParlayLegs => (Odd?.Locked == false ? 1 : 0) + (ParlayOdds?.Count(odd => !odd.Locked) ?? 0) + OpenSpots;

        public int MaximumParlayLegs { get; private set; }

        public bool ErrorOnParlay => InvalidCombinationsError || LegsLimitExceededError;

        public bool InvalidCombinationsError { get; set; }

        public bool LegsLimitExceededError { get; set; }

        public void SetMaximumParlayLegs(int maxParlayLegs)
        {
            MaximumParlayLegs = maxParlayLegs;
        }

        public override int SetOpenSpots(int openSpots)
        {
            if (openSpots <= 0)
            {
                OpenSpots = 0;
                return OpenSpots;
            }

            if (openSpots > MaximumOpenSpots)
            {
                openSpots = MaximumOpenSpots;
            }

            // The +1 is the main Odd. Unlike ParlayLegs, this count includes locked odds.
            var totalLines = ParlayOdds.Count + 1 ;
            if (totalLines == MaximumParlayLegs)
            {
                // At the limit, the previous OpenSpots value is returned unchanged.
                return OpenSpots;
            }

            // Example: 4 lines, 3 requested, maximum 6 gives 6 - 4 = 2 open spots.
            OpenSpots = ((totalLines + openSpots) > MaximumParlayLegs) ? (MaximumParlayLegs - totalLines)
                : openSpots;
            return OpenSpots;
        }
        /// <summary>
        /// Clears amounts, free play and errors, but keeps the odds and open spots.
        /// </summary>
        public override void Reset()
        {
            RiskAmount = 0;
            ToWinAmount = 0;
            WagerAmount = 0;
            FreePlay = false;
            ResetErrorState();
        }
    }
}
