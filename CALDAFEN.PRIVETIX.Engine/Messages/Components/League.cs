/*
 * Plain league record with a name, an id and a byte weight.
 */
namespace CALDAFEN.PRIVETIX.Engine.Messages.Components;

public class League
{
    public string Name { get; set; } = "UNDEFINED";

    public uint Id { get; set; }

    public byte Weight { get; set; }
}
