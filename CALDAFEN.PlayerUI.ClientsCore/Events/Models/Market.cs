/*
 * A market on a fixture, carrying its identifiers, type, status, optional cutoff time and odds,
 * plus optional linked Fixture and Period objects.
 */
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Models;

public record Market
{
    public UInt64 Id { get; set; }

    public UInt64 FixtureId { get; set; }

    public UInt16? PeriodNumber { get; set; }

    public UInt16 ProviderKey { get; set; }

    public MarketType Type { get; set; }

    public Status Status { get; set; }

    public DateTime? Cutoff { get; set; }

    public List<Odd>? Odds { get; set; }

    public Fixture? Fixture { get; set; }
    
    public Period? Period { get; set; }
}
