/*
 * Records for a player's history. A PlayerHistoryBet holds totals plus lists of transactions and
 * wagers, each wager holds its picks, and PlayerOpenBetsLotto pairs a total with a list of
 * OpenBet. Every list starts empty rather than null, and every date is nullable, so a missing date
 * stays null instead of becoming DateTime.MinValue.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record PlayerHistoryBet
{
    public int Id { get; set; }
    public decimal TotalAmount { get; set; }
    /// <summary>
    /// Nothing in this record ties TotalRecords to the length of Transactions or Wagers.
    /// </summary>
    public int TotalRecords { get; set; }
    public decimal TotalWin { get; set; }
    public decimal TotalRisk { get; set; }
    public IList<PlayerHistoryTransaction> Transactions { get; set; } = [];
    public IList<PlayerHistoryWager> Wagers { get; set; } = [];
}

public record PlayerHistoryWager
{
    public int Id { get; set; }
    public string Type { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public DateTime? PlacedDate { get; set; }
    public DateTime? LastModification { get; set; }
    public DateTime? SettledDate { get; set; }
    public string Result { get; set; } = string.Empty;
    public decimal Risk { get; set; }
    public decimal Win { get; set; }
    public decimal Amount { get; set; }
    public IList<PlayerHistoryPick> Picks { get; set; } = [];
}

public record PlayerHistoryPick
{
    public int GameId { get; set; }
    public DateTime? GameDate { get; set; }
    public string Description { get; set; } = string.Empty;
    public decimal Amount { get; set; }
    public string Result { get; set; } = string.Empty;
    public DateTime? SettledDate { get; set; }
}

public record PlayerHistoryTransaction
{
    public int Id { get; set; }
    public DateTime? Date { get; set; }
    public string Description { get; set; } = string.Empty;
    public decimal Amount { get; set; }
    public string Type { get; set; } = string.Empty;
}

public record PlayerOpenBetsLotto
{
    public int Total { get; set; }
    public List<OpenBet> OpenBetsLotto { get; set; } = [];
}
