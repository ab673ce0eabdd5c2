/*
 * Describes one matchup inside an event, with its timing, status, contestants and listing
 * providers, and copies itself with its two collections cloned element by element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Components;

public class Fixture : ICloneable
{
    public string Name { get; set; } = "UNDEFINED";

    public ulong Id { get; set; }

    public bool IsMain { get; set; }

    public bool IsLive { get; set; }

    public FixtureType Type { get; set; }

    public DateTime? Date { get; set; }

    public string Groups { get; set; }

    public FixtureStatus Status { get; set; }

    public string Description { get; set; }

    public ICollection<Contestant> Contestants { get; set; }

    public ICollection<Provider> Providers { get; set; }

    /// <summary>
    /// Contestants and Providers are rebuilt as new lists of Clone results, so editing a cloned
    /// contestant leaves the source untouched; a null collection stays null.
    /// </summary>
    public object Clone()
    {
        return new Fixture
        {
            Name = Name,
            Id = Id,
            IsMain = IsMain,
            IsLive = IsLive,
            Type = Type,
            Date = Date,
            Contestants = Contestants?.Select(c => (Contestant)c.Clone()).ToList(),
            Providers = Providers?.Select(p => (Provider)p.Clone()).ToList(),
            Description = Description,
            Groups = Groups,
            Status = Status,
        };
    }
}
