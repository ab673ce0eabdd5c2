/*
 * Pairs a nullable sport id with its BasicSport flag.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record PlayerProfileParlayBasicSport
{
    public string? SportId { get; set; }
    public bool BasicSport { get; set; }
}
