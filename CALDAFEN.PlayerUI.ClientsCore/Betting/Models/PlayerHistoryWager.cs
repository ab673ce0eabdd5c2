/*
 * Mutable record for one wager, with nullable dates, decimal amounts and a picks list that starts
 * empty.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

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

    /// <summary>
    /// Record equality compares this list by reference, so wagers whose equal picks sit in separate
    /// lists are not equal.
    /// </summary>
    public IList<PlayerHistoryPick> Picks { get; set; } = [];
}
