/*
 * Mutable record for one transaction. Date is nullable, and Description and Type default to empty
 * rather than null.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public record PlayerHistoryTransaction
{
    public int Id { get; set; }

    public DateTime? Date { get; set; }

    public string Description { get; set; } = string.Empty;

    public decimal Amount { get; set; }

    public string Type { get; set; } = string.Empty;
}
