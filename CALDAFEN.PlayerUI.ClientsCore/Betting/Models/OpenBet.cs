/*
 * OpenBet holds one placed, unsettled wager with its stake, payout and legs, each leg being an
 * OpenBetItem. It also serves as its own IEqualityComparer, which treats two bets as the same
 * wager when only the wager id, OpenPlay, wager type and placed date match. Amounts and legs play
 * no part in that comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models
{
    public record OpenBet : IEqualityComparer<OpenBet>
    {
        public int TicketNumber { get; set; }
        public string HeaderDescription { get; set; }
        public int IdWager { get; set; }
        public DateTime PlacedDate { get; set; }
        public int OpenPlay { get; set; }
        /// <summary>
        /// Any positive OpenPlay counts as an open play; zero or a negative value gives false.
        /// </summary>
        public bool IsOpenPlay => OpenPlay > 0;
        public float RiskAmount { get; set; }
        public float WinAmount { get; set; }
        public CWagerType WagerType { get; set; }
        public List<OpenBetItem> BetDetails { get; set; }
        public string LoginName { get; set; }
        public int IdEvent { get; set; }
        public int PhoneLine { get; set; }
        public int IdWagerType { get; set; }
        public string GameDescription { get; set; }
        /// <summary>
        /// The bet type the bet was placed under (its wager type id) and that type's key.
        /// </summary>
        public int IdBetTypeMaster => IdWagerType;
        public string? LineType { get; set; }

        /// <summary>
        /// Counts legs with IdGame 0 whose IdSport is not "RBL", and gives 0 when BetDetails is
        /// null. Example: legs (0,"NFL"), (0,"RBL") and (12,"NBA") give 1.
        /// </summary>
        public int OpenPlayCount => BetDetails?.Count(bet => bet.IdGame == 0 && bet.IdSport != "RBL") ?? 0;

        /// <summary>
        /// Unlike the record's built-in equality, which compares every property, this compares only
        /// the four key fields.
        /// </summary>
        public bool Equals(OpenBet x, OpenBet y)
        {
            // Both null compare equal.
            return x is null || y is null ? x is null && y is null
                : (x.IdWager, x.OpenPlay, x.WagerType, x.PlacedDate) == (y.IdWager, y.OpenPlay, y.WagerType, y.PlacedDate);
        }

        public int GetHashCode([System.Diagnostics.CodeAnalysis.DisallowNull] OpenBet obj)
        {
            // Hashes the same four fields as Equals, so bets that the comparer calls equal land in
            // the same hash bucket.
            return HashCode.Combine(obj.IdWager, obj.OpenPlay, obj.WagerType, obj.PlacedDate);
        }
    }

    #region OpenBetItem Class

    public record OpenBetItem
    {
        public int IdGame { get; set; }

        public DateTime GameDateTime { get; set; }
        public string IdSport { get; set; }
        public string DetailDescription { get; set; }
        public string DetailDescriptionLang { get; set; }

        public CWagerType WagerType { get; set; }
        public int PitcherChange { get; set; }
    }

    #endregion
}
