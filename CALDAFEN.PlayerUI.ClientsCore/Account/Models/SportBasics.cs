/*
 * Pairs a sport id with a flag marking it as basic.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models;

public record SportBasics
{
    public string SportId { get; set; }
    public bool BasicSport { get; set; }
}
