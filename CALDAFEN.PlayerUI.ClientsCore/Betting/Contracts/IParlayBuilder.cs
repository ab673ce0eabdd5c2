/*
 * Parlay assembly contract. Odds are added or removed one at a time or in bulk, tracked as
 * included and excluded sets with counts, then built into a ParlayBet.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts {
    public interface IParlayBuilder {
        IEnumerable<Odd> IncludedOdds { get; }
        IEnumerable<Odd> ExcludedOdds { get; }
        int Legs { get; }
        int Excluded { get; }

        bool Add(Odd odd);
        void AddRange(IEnumerable<Odd> odds);
        bool Remove(Odd odd);
        void Clear();
        ParlayBet? Build();
        /// <summary>
        /// BuildMerge takes an existing parlay plus optional risk and open-spot overrides; both
        /// build methods may return null.
        /// </summary>
        ParlayBet? BuildMerge(ParlayBet parlay, decimal? riskOverride = default, int? openSpotsOverride = default);
        bool IsLimited(Odd odd);
        int GetMaxParlayLegsValue();
    }
}
