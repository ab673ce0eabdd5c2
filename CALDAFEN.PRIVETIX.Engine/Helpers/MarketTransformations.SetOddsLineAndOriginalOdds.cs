/*
 * Overwrites handicap lines and prices on a market's odds, touching only the indexes the market
 * reports as valid for the model's alternative filter. SetOddsLine assigns string line values by
 * side, and SetOriginalOdds restores each selected price from its original.
 */
using CALDAFEN.PRIVETIX.Engine.Messages.Models;
using System.Linq;
using System.Globalization;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;

namespace CALDAFEN.PRIVETIX.Engine.Helpers
{
    public static partial class MarketTransformations
    {
        public static void SetOddsLine(MarketTransformationModel model, params dynamic[] values)
        {
            var oddIndexes = model.Market.GetValidOddIndex(model.AltFilter);
            if (!oddIndexes.Any()) return;

            // A single value goes to every selected odd whatever its side; odds whose Line is null
            // are skipped, so lines are replaced but never added.
            if (values.Length == 1 && !string.IsNullOrEmpty(values[0]))
            {
                model.Market.Odds
                    .Where(o => oddIndexes.Contains(o.Index) && o.Line != null)
                    .ToList()
                    .ForEach(o => o.Line = decimal.Parse(values[0], CultureInfo.InvariantCulture));
            }
            else if (values.Length > 1)
            {
                // Invariant-culture parsing makes ("2.5", "-2.5") set Away/Over to 2.5 and
                // Home/Under to -2.5 on any locale; an empty entry leaves its sides unchanged.
                if (!string.IsNullOrEmpty(values[0]))
                    model.Market.Odds.Where(o => oddIndexes.Contains(o.Index) && o.Line != null)
                        .Where(o => o.Side == OddSide.Away || o.Side == OddSide.Over)?
                        .ToList()
                        .ForEach(o => o.Line = decimal.Parse(values[0], CultureInfo.InvariantCulture));

                if (!string.IsNullOrEmpty(values[1]))
                    model.Market.Odds.Where(o => oddIndexes.Contains(o.Index) && o.Line != null)
                        .Where(o => o.Side == OddSide.Home || o.Side == OddSide.Under)?
                        .ToList()
                        .ForEach(o => o.Line = decimal.Parse(values[1], CultureInfo.InvariantCulture));
            }
            // Runs after the branch above, so three values set Away/Over, Home/Under and Draw in
            // one call.
            if (values.Length == 3 && !string.IsNullOrEmpty(values[2]))
            {
                model.Market.Odds.Where(o => oddIndexes.Contains(o.Index) && o.Line != null)
                        .Where(o => o.Side == OddSide.Draw)?
                        .ToList()
                        .ForEach(o => o.Line = decimal.Parse(values[2], CultureInfo.InvariantCulture));
            }
        }

        public static void SetOriginalOdds(MarketTransformationModel model)
        {
            // Odds outside the valid indexes keep their current Price.
            model.Market.Odds
                .Where(o => model.Market.GetValidOddIndex(model.AltFilter).Contains(o.Index))
                .ToList()
                .ForEach(o => o.Price = o.OriginalPrice);
        }
    }
}
