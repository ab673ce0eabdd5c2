/*
 * Pairs a numeric sport id with a name.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Models;
public record Sport {
    public ushort Id { get; set; }
    /// <summary>
    /// Reads UNDEFINED when no name is set.
    /// </summary>
    public string Name { get; set; } = "UNDEFINED";
}
