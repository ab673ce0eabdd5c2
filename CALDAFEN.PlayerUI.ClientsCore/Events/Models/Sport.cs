/*
 * Names a sport by id; an unset name defaults to "UNDEFINED".
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Events.Models;

public record Sport
{
    public ushort Id { get; set; }
    public string Name { get; set; } = "UNDEFINED";
}
