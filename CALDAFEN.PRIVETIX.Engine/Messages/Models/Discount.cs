/*
 * Links a discount value to the game type ids it applies to.
 */
using System.Collections.Generic;
using System.Linq;

namespace CALDAFEN.PRIVETIX.Engine.Messages.Models;
public class Discount
{
    public int Value { get; set; }
    public string GameTypes
    {
        // Parses a comma-separated list such as "1, 2,5" into [1,2,5] and replaces GameTypesId.
        // Null or empty input keeps the previous list, and a non-numeric part throws
        // FormatException.
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                GameTypesId = value.Split(',')
                                .ToList()
                                .Select(x => int.Parse(x))
                                .ToList();
            }
        }
    }
    public List<int> GameTypesId { get; set; } = new List<int>();
}
