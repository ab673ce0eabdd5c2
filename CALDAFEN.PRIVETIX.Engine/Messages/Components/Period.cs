/*
 * Names and numbers one period of an event, with its date and status, and copies them field by
 * field.
 */
using System;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Components;

public class Period : ICloneable
{
    public string Name { get; set; } = "UNDEFINED";

    public ushort Number { get; set; }

    public DateTime? Date { get; set; }

    public PeriodStatus Status { get; set; }

    /// <summary>
    /// All fields are values or strings, so the copy is fully independent.
    /// </summary>
    public object Clone()
    {
        return new Period
        {
            Date = Date,
            Number = Number,
            Name = Name,
            Status = Status,
        };
    }
}
