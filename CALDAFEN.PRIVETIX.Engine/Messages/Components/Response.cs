/*
 * Pairs a status code with a description that defaults to an empty string.
 */
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Components;

public class Response
{
    public StatusCode StatusCode { get; set; }

    public string Description { get; set; } = "";
}
