/*
 * Holds an event's in-play state, meaning the current period, the clock time and the statistics,
 * and clones itself with each statistic copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Components;

public class Live : ICloneable
{
    public byte CurrentPeriod { get; set; }

    public TimeOnly? Time { get; set; }

    public ICollection<Statistic> Statistics { get; set; }

    public object Clone()
    {
        return new Live
        {
            CurrentPeriod = CurrentPeriod,
            Time = this.Time,
            Statistics = this.Statistics?.Select(m => (Statistic)m.Clone()).ToList()
        };
    }
}
