/*
 * Sets odd prices on a market from string values, picking odds by index, by contestant id, or all
 * odds for any other type, then adds the picked odds' indexes to OddsIndexExcludeByMoveLines. One
 * value prices every picked odd; more values price by side.
 */
using CALDAFEN.PRIVETIX.Engine.Messages.Components;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;
using CALDAFEN.PRIVETIX.Engine.Messages.Models;

namespace CALDAFEN.PRIVETIX.Engine.Helpers
{
    public static partial class MarketTransformations
    {
        public static void SetOddsValueEspecial(MarketTransformationModel model, string EspecialType, string keys, params dynamic[] values)
        {
            // Keys are split on commas and trimmed, so "1, 3" matches odds whose Index prints as 1
            // or 3.
            string[] arrkeys = keys.Split(",").Select(x => x.Trim()).ToArray();

            ICollection<Odd> odds =
                EspecialType.ToUpper() switch
                {
                    "ODDINDEX" => model.Market.Odds.Where(o => arrkeys.Contains(o.Index.ToString())).ToList(),
                    "CONTESTANT" => model.Market.Odds.Where(o => arrkeys.Contains(o.ContestantId.ToString())).ToList(),
                    _ => model.Market.Odds
                };

            // With nothing picked, no price is set and no exclusion is recorded.
            if (odds.Count == 0) return;

            // A single value prices every selected odd; those odds are kept out of later line moves
            // too.
            if (values.Length == 1)
            {
                // A value that int.Parse rejects throws here.
                odds.ToList().ForEach(o => o.Price = int.Parse(values[0]));
                model.Market.OddsIndexExcludeByMoveLines.AddRange(odds.Select(o => o.Index).Distinct());
                return;
            }
            if (values.Length > 1)
            {
                if (!string.IsNullOrEmpty(values[0]))
                {
                    // values[0] prices Away and Over odds and values[1] prices Home and Under; an
                    // empty or null value leaves that side unchanged.
                    var awayOdds = odds.Where(o => o.Side == OddSide.Away || o.Side == OddSide.Over);
                    if (awayOdds is not null) awayOdds.ToList().ForEach(o => o.Price = int.Parse(values[0]));
                }
                if (!string.IsNullOrEmpty(values[1]))
                {
                    var homeOdds = odds.Where(o => o.Side == OddSide.Home || o.Side == OddSide.Under);
                    if (homeOdds is not null) homeOdds.ToList().ForEach(o => o.Price = int.Parse(values[1]));
                }
            }
            // Draw odds get a price only when exactly three values are passed.
            if (values.Length == 3 && !string.IsNullOrEmpty(values[2]))
            {
                var drawOdds = odds.Where(o => o.Side == OddSide.Draw);
                if (drawOdds is not null) drawOdds.ToList().ForEach(o => o.Price = int.Parse(values[2]));
            }

            // Every picked odd is excluded, even one whose side got no value.
            model.Market.OddsIndexExcludeByMoveLines.AddRange(odds.Select(o => o.Index).Distinct());
        }
    }
}
