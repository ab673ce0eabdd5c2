/*
 * PlayerHistory holds a player's history totals and its rows. The constructor starts the row list
 * empty, so rows can be added without a null check.
 */
using System.Collections.Generic;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models
{
    public record PlayerHistory
    {
        public int Id { get; set; }
        public decimal TotalAmount { get; set; }
        public int TotalRecords { get; set; }
        public decimal TotalWin { get; set; }
        public decimal TotalRisk { get; set; }
        public IList<PlayerHistoryRows> PlayerHistoryRows { get; set; }
        public PlayerHistory()
        {
            PlayerHistoryRows = new List<PlayerHistoryRows>();
        }
    }
}
