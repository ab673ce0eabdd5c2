/*
 * Mutable record for a league: id, display name defaulting to "UNDEFINED", an integer weight and
 * two availability flags.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Models;

public record League
{
    public UInt32 Id { get; set; }

    public string Name { get; set; } = "UNDEFINED";

    public Int32 Weight { get; set; }

    public Boolean HasGame { get; set; }

    public Boolean HasFuture { get; set; }
}
