/*
 * Represents one competition with its sport, league, state, fixtures, periods, markets and live
 * data, and can copy itself so the copy can be edited apart from the source. The copy deep-clones
 * the three collections through each element's own Clone, while the other reference members stay
 * shared with the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Components;

public class Event : ICloneable
{
    public string Name { get; set; } = "UNDEFINED";
    public uint Id { get; set; }
    public uint[] RelatedIds { get; set; }

    public ushort SportId { get; set; }

    public uint LeagueId { get; set; }

    public Sport Sport { get; set; }

    public League League { get; set; }

    public bool IsAdded { get; set; }

    public CompetitionState State { get; set; }

    public CompetitionStatus Status { get; set; }

    public CompetitionType Type { get; set; }

    public string Description { get; set; }

    public ICollection<Fixture> Fixtures { get; set; }

    public ICollection<Period> Periods { get; set; }

    public ICollection<Market> Markets { get; set; }

    public Live Live { get; set; }

    public bool IsLive { get; set; }

    /// <summary>
    /// Fixtures, Periods and Markets become new lists of cloned elements, or stay null when the
    /// source's are null. RelatedIds, League, Sport and Live are assigned by reference, so changing
    /// those objects through the clone also changes them in the source.
    /// </summary>
    public object Clone()
    {
        return new Event
        {
            Fixtures = this.Fixtures?.Select(f => (Fixture)f.Clone()).ToList(),
            Periods = this.Periods?.Select(p => (Period)p.Clone()).ToList(),
            Id = this.Id,
            RelatedIds = this.RelatedIds,
            Description = this.Description,
            IsAdded = this.IsAdded,
            Status = this.Status,
            LeagueId = this.LeagueId,
            Name = this.Name,
            League = this.League,
            Markets = this.Markets?.Select(m => (Market)m.Clone()).ToList(),
            Sport = this.Sport,
            SportId = this.SportId,
            Type = this.Type,
            Live = this.Live,
            IsLive = this.IsLive,
            State = this.State,
        };
    }
}
