/*
 * Lists the period numbers and types set up for a group of sport ids.
 */
using System.Collections.Generic;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Models;
public class PeriodConfig
{
    public int[] SportId { get; set; } = default!;
    public IEnumerable<PeriodNumber> Periods { get; set; } = default!;
}
