/*
 * Flags, per string sport id, whether that sport is basic; the id is null until set.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record SportBasics {
    public string SportId { get; set; }
    public bool BasicSport { get; set; } 
}
