/*
 * Records a settlement of a fixture with its status and settle time. It has an optional period
 * number and an optional list of contestant outcomes.
 */
using System;
using System.Collections.Generic;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Models;


public record Settlement
{
    public ulong Id { get; set; }
    public ulong FixtureId { get; set; }
    public SettlementStatus Status { get; set; }
    public DateTime SettledAt { get; set; }
    public ushort? PeriodNumber { get; set; }
    public List<Outcome>? Outcomes { get; set; }
}
