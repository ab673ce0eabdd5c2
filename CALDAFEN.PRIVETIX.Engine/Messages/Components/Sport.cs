/*
 * Plain sport record holding an id and a name.
 */
namespace CALDAFEN.PRIVETIX.Engine.Messages.Components;

public class Sport
{
    public ushort Id { get; set; }
    public string Name { get; set; }
}
