/*
 * Describes one numbered period of an event, with an optional name and date and a status.
 */
using System;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Models;

public record Period
{
    public ushort Number { get; set; }
    public string? Name { get; set; }
    public DateTime? Date { get; set; }
    public PeriodStatus Status { get; set; }
}
