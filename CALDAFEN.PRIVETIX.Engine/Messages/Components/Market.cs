/*
 * Carries one provider's market on a fixture, with its period, type, status, cutoff and odds, and
 * clones itself so the odds can be edited separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Components;

public class Market : ICloneable
{
    public ulong Id { get; set; }

    public ulong FixtureId { get; set; }

    public ushort ProviderKey { get; set; }

    public ushort? PeriodNumber { get; set; }

    public MarketType Type { get; set; }

    public MarketStatus Status { get; set; }

    public DateTime? Cutoff { get; set; }

    public ICollection<Odd> Odds { get; set; }

    /// <summary>
    /// Odds are copied one by one through Odd.Clone, which makes each copy's original line and
    /// price equal to the current ones.
    /// </summary>
    public object Clone()
    {
        return new Market
        {
            Id = Id,
            FixtureId = FixtureId,
            ProviderKey = ProviderKey,
            PeriodNumber = PeriodNumber,
            Type = Type,
            Status = Status,
            Cutoff = Cutoff,
            Odds = Odds?.Select(o => (Odd)o.Clone()).ToList()
        };
    }
}
