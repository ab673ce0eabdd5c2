/*
 * Bundles an optional response status with an optional event.
 */
using CALDAFEN.PRIVETIX.Engine.Messages.Components;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Models;
public class PRIVETIXResults
{
    public Response? Response { get; set; }
    public Event? Event { get; set; }
}
