/*
 * Overwrites the prices of a market's odds that pass the market's valid-index filter and already
 * have a price. One value sets every such odd, while two or three values split them by side, and
 * an empty string leaves its side unchanged.
 */
using System.Linq;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;
using CALDAFEN.PRIVETIX.Engine.Messages.Models;

namespace CALDAFEN.PRIVETIX.Engine.Helpers;

/// <summary>
///     Provides methods to transform Market Odd Values
/// </summary>
public static partial class MarketTransformations
{
    /// <summary>
    ///     Set Odd Value of a Market
    /// </summary>
    /// <param name="model"><see cref="MarketTransformationModel" />></param>
    /// <param name="values">An object that has the odd value</param>
    public static void SetOddsValue(MarketTransformationModel model, params dynamic[] values)
    {
        // When no index passes the filter, the method returns with nothing changed.
        var oddIndexes = model.Market.GetValidOddIndex(model.AltFilter);

        if (!oddIndexes.Any())
        {
            return;
        }

        var odds = model.Market.Odds;

        // A single value sets every qualifying odd regardless of side; for example, "150" sets
        // Home, Away and Draw prices all to 150.
        if (values.Length == 1)
        {
            // Odds whose Price is null never receive a value, and a non-numeric string makes
            // int.Parse throw.
            odds.Where(o => oddIndexes.Contains(o.Index) && o.Price.HasValue)
                .ToList()
                .ForEach(o => o.Price = int.Parse(values[0]));
        }

        if (values.Length > 1)
        {
            // The first value goes to Away and Over odds.
            if (!string.IsNullOrEmpty(values[0]))
            {
                var awayOdds = odds.Where(o => oddIndexes.Contains(o.Index) && o.Price.HasValue)
                    .Where(o => o.Side == OddSide.Away || o.Side == OddSide.Over);

                awayOdds?.ToList()
                           .ForEach(o => o.Price = int.Parse(values[0]));
            }

            // The second value goes to Home and Under odds.
            if (!string.IsNullOrEmpty(values[1]))
            {
                var homeOdds = odds.Where(o => oddIndexes.Contains(o.Index) && o.Price.HasValue)
                    .Where(o => o.Side == OddSide.Home || o.Side == OddSide.Under);

                homeOdds?.ToList()
                           .ForEach(o => o.Price = int.Parse(values[1]));
            }
        }

        // The Draw price is set only when exactly three values are given.
        if (values.Length == 3 && !string.IsNullOrEmpty(values[2]))
        {
            var drawOdds = odds.Where(o => oddIndexes.Contains(o.Index) && o.Price.HasValue)
                    .Where(o => o.Side == OddSide.Draw);

            if (drawOdds is null)
            {
                return;
            }

            drawOdds.ToList()
                       .ForEach(o => o.Price = int.Parse(values[2]));
        }
    }
}
