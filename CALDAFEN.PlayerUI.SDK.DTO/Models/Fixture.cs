/*
 * Fixture record whose Groups text holds names separated by '|'; GetGroups splits it into a list
 * and ContainsGroups tests that list against requested names.
 */
using CALDAFEN.PlayerUI.SDK.DTO.Types;
using System;
using System.Linq;
using System.Collections.Generic;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record Fixture
{
    public ulong Id { get; init; }

    public string Name { get; init; } = "UNDEFINED";

    public bool IsMain { get; set; }

    public bool IsLive { get; set; }

    public FixtureType Type { get; set; }

    public DateTime? Date { get; set; }

    public string? Groups { get; set; }

    public FixtureStatus Status { get; set; }

    public string? Description { get; set; }

    public ICollection<Contestant> Contestants { get; set; }

    public ICollection<Provider> Providers { get; set; }

    public List<string> GetGroups()
    {
        var list = new List<string>();
        // A null Groups yields an empty list; repeated names collapse, so "a|b|a" gives two names.
        HashSet<string>? groups = Groups?.Split('|').ToHashSet();
        if (groups is not null)
        {
            list.AddRange(groups);
        }

        return list;
    }

    public bool ContainsGroups(params string[] groups)
    {
        HashSet<string> search = groups.ToHashSet();
        // Matching is exact and case-sensitive; calling with no names returns false.
        return search.Overlaps(GetGroups());
    }
}
