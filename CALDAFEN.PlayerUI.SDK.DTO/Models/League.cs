namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record League
{
    /// <summary>
    /// The unique identifier for the league.
    /// </summary>
    public uint Id { get; set; }

    /// <summary>
    /// Defaults to "UNDEFINED" rather than null so a league with no name still has text to show.
    /// </summary>
    public string Name { get; set; } = "UNDEFINED";

    public int Weight { get; set; } = default;
}
