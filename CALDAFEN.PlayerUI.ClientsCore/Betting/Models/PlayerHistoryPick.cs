/*
 * Mutable record for one pick. The strings default to empty, and an unset game or settled date
 * stays null.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public record PlayerHistoryPick
{
    public int GameId { get; set; }

    public DateTime? GameDate { get; set; }

    public string Description { get; set; } = string.Empty;

    public decimal Amount { get; set; }

    public string Result { get; set; } = string.Empty;

    public DateTime? SettledDate { get; set; }
}
