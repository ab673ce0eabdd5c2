/*
 * Stores one live statistic value for a named contestant, which defaults to UNDEFINED, and copies
 * its three fields into a new instance.
 */
using System;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Components;

public class Statistic : ICloneable
{
    public StatisticType Type { get; set; }

    public string Contestant { get; set; } = "UNDEFINED";

    public decimal Value { get; set; }

    public object Clone()
    {
        return new Statistic
        {
            Type = Type,
            Contestant = Contestant,
            Value = Value
        };
    }
}
