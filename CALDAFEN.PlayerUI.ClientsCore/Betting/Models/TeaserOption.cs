/*
 * Describes a teaser choice by name, points and pick count. The hash code and the text come from
 * Name only, while Equals stays reference-based.
 */
using System.Diagnostics.CodeAnalysis;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public class TeaserOption
{
    public uint Id { get; set; }

    public required string Name { get; set; }

    public required decimal Points { get; set; }

    public required int NumberOfPicks { get; set; }

    public override int GetHashCode()
    {
        return Name?.GetHashCode() ?? 0;
    }

    public override string ToString()
    {
        return Name;
    }
}
