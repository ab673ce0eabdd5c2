/*
 * Links a period number to its period type.
 */
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Models;
public class PeriodNumber
{
    public ushort Number { get; set; }
    public PeriodType Type { get; set; }
}
