/*
 * Holds one side of a fixture, with its id, side, name, rotation number, pitcher and icon, and
 * copies itself member by member.
 */
using System;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Components;

public class Contestant : ICloneable
{
    public ulong Id { get; set; }

    public ContestantSide Side { get; set; }

    public string Name { get; set; }

    public uint? RotNum { get; set; }

    public string Pitcher { get; set; }

    public string Icon { get; set; }

    /// <summary>
    /// Every property is a value, a nullable value or a string, so the copy shares no mutable state
    /// with the source.
    /// </summary>
    public object Clone()
    {
        return new Contestant
        {
            Id = this.Id,
            Side = this.Side,
            Name = this.Name,
            Pitcher = this.Pitcher,
            RotNum = this.RotNum,
            Icon = this.Icon
        };
    }
}
