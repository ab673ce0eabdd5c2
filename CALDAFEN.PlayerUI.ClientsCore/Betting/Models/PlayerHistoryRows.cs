/*
 * Mutable record of preformatted strings for one history row, plus its picks list, which starts
 * empty.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public record PlayerHistoryRows
{
    /// <summary>
    /// Unlike Picks, the string properties have no initializer, so they stay null until assigned.
    /// </summary>
    public string Ticket { get; set; }

    public string Description { get; set; }

    public IList<PlayerHistoryPick> Picks { get; set; } = [];

    public string RiskWin { get; set; }

    public string WL { get; set; }

    public string Result { get; set; }

    public string PlacedTime { get; set; }

    public string SettledTime { get; set; }
}
