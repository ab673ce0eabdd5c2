/*
 * Records one settlement of a fixture with its status, time, optional period and outcomes.
 */
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record Settlement {
    public ulong Id { get; set; }
    public ulong FixtureId { get; set; }
    public SettlementStatus Status { get; set; }
    public DateTime SettledAt { get; set; }
    public ushort? PeriodNumber { get; set; }
    /// <summary>
    /// Null unless assigned.
    /// </summary>
    public ICollection<Outcome> Outcomes { get; set; }
}
