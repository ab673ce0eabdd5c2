/*
 * Mutable record holding a player's history totals alongside its transaction and wager lists, both
 * of which start empty rather than null.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public record PlayerHistoryBet
{
    public int Id { get; set; }

    public decimal TotalAmount { get; set; }

    public int TotalRecords { get; set; }

    public decimal TotalWin { get; set; }

    public decimal TotalRisk { get; set; }

    public IList<PlayerHistoryTransaction> Transactions { get; set; } = [];

    public IList<PlayerHistoryWager> Wagers { get; set; } = [];
}
