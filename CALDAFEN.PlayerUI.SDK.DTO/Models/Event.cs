/*
 * Mutable record describing a sporting event: numeric ids for itself, its sport and league
 * alongside Sport and League objects, status, type and state values, and collections of fixtures,
 * periods, markets and settlements.
 */
using System.Collections.Generic;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record Event
{
    public uint Id { get; set; }

    public ushort SportId { get; set; }

    public uint[] RelatedIds { get; set; }

    public uint LeagueId { get; set; }

    public string Name { get; set; } = "UNDEFINED";

    public Sport Sport { get; set; }

    public League League { get; set; }

    public bool IsAdded { get; set; }

    public CompetitionStatus Status { get; set; }

    public CompetitionType Type { get; set; }

    public string? Description { get; set; }

    /// <summary>
    /// Like the other collections and the RelatedIds array, this has no initializer, so it stays
    /// null until assigned.
    /// </summary>
    public ICollection<Fixture> Fixtures { get; set; }

    public ICollection<Period> Periods { get; set; }

    public ICollection<Market> Markets { get; set; }

    public ICollection<Settlement> Settlements { get; set; }

    public bool IsLive { get; set; }

    public Live? Live { get; set; }

    public CompetitionState State { get; set; }
}
