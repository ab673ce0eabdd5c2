/*
 * Adjusts the prices, and for Pinnacle steps the lines, of a market's odds in place, one odd index
 * at a time. Each method picks the odds at an index by side (Away/Over, Home/Under and sometimes
 * Draw), passes their values to BaseMethods or PriceTransformer, and writes the results back onto
 * those same odd objects. Most methods limit the indexes with GetValidOddIndex and the model's
 * AltFilter, but PriceTransform visits every distinct index. The methods shown hold no fields, so
 * the order in which a caller chains them decides which prices each step reads.
 */
using System;
using System.Linq;
using CALDAFEN.PRIVETIX.Engine.Helpers.GroupRules;
using CALDAFEN.PRIVETIX.Engine.Messages.Components;
using CALDAFEN.PRIVETIX.Engine.Messages.Models;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;

namespace CALDAFEN.PRIVETIX.Engine.Helpers
{
    public static partial class MarketTransformations
    {
        /// <summary>
        /// Recomputes prices from OriginalPrice rather than the current Price, so adjustments
        /// already written to Price are not fed into the margin; Price is only checked for null to
        /// decide whether the pair is live.
        /// </summary>
        public static void SetMarginWithoutDraw(MarketTransformationModel model, decimal value)
        {
            var validOdds = model.Market.GetValidOddIndex(model.AltFilter);

            foreach (var oddIndex in validOdds)
            {
                // Only Moneyline markets skip an index whose Draw is priced, leaving that
                // three-way line for ApplyThreeWayPercentageMargins. On other market types a
                // priced Draw is not skipped and is margined together with the pair.
                if (model.Market.MarketType == MarketType.Moneyline)
                {
                    var draw = model.Market.Odds.FirstOrDefault(o => o.Index == oddIndex && o.Side == OddSide.Draw);
                    if (draw != null && draw.Price != null)
                    {
                        continue;
                    }
                }

                // Away and Over fill the same slot, and Home and Under the other, so one loop
                // serves moneyline, spread and total markets. If an index held both Away and Over,
                // the one earlier in Odds would be taken.
                var away = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side is OddSide.Away or OddSide.Over);
                var home = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side is OddSide.Home or OddSide.Under);
                var third = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Draw);
                if (away?.Price != null && home?.Price != null)
                {
                    // A null third passes a null draw price; afterThird is then discarded because
                    // there is no Draw odd to write it to.
                    var (afterAway, afterHome, afterThird) = BaseMethods.SetMargin(value, away.OriginalPrice, home.OriginalPrice, third?.OriginalPrice);
                    away.Price = afterAway;
                    home.Price = afterHome;
                    if (third != null)
                    {
                        third.Price = afterThird;
                    }
                }
            }
        }

        /// <summary>
        /// Reshapes the two-sided pair through BaseMethods.TransformPrices. The array order fixes
        /// the mapping: element 0 is away/over and element 1 is home/under, and they are written
        /// back in the same order. Draw odds are not touched.
        /// </summary>
        public static void TransformPrices(MarketTransformationModel model)
        {
            var validOdds = model.Market.GetValidOddIndex(model.AltFilter);

            foreach (var oddIndex in validOdds)
            {
                var away = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side is OddSide.Away or OddSide.Over);
                var home = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side is OddSide.Home or OddSide.Under);
                if (away != null && away.Price != null && home != null && home.Price != null)
                {
                    var output = BaseMethods.TransformPrices([away.Price.Value, home.Price.Value]);
                    away.Price = output[0];
                    home.Price = output[1];
                }
            }
        }

        /// <summary>
        /// Follows the same pair pattern as TransformPrices, with the market's IsMajorAmericanSport
        /// flag, SportId and the isProps switch (default false) also passed to the calculation.
        /// </summary>
        public static void CalculateScaleBasedPrice(MarketTransformationModel model, bool isProps = false)
        {
            var validOdds = model.Market.GetValidOddIndex(model.AltFilter);

            foreach (var oddIndex in validOdds)
            {
                var away = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side is OddSide.Away or OddSide.Over);
                var home = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side is OddSide.Home or OddSide.Under);
                if (away != null && away.Price != null && home != null && home.Price != null)
                {
                    var output = BaseMethods.CalculateScaleBasedPrice(model.Market.IsMajorAmericanSport, model.Market.SportId, isProps, [away.Price.Value, home.Price.Value]);
                    away.Price = output[0];
                    home.Price = output[1];
                }
            }
        }

        /// <summary>
        /// Dispatches on market type; team totals share the OverUnder path, and any other type
        /// leaves the market unchanged.
        /// </summary>
        public static void PinnacleBase(MarketTransformationModel model)
        {
            switch (model.Market.MarketType)
            {
                case MarketType.Moneyline:
                    PinnacleBase_forMoneyLine(model);
                    break;
                case MarketType.Spread:
                    PinnacleBase_forSpread(model);
                    break;
                case MarketType.OverUnder:
                case MarketType.HomeTeamTotal:
                case MarketType.AwayTeamTotal:
                    PinnacleBase_forTotal(model);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The rule set is looked up once by key and applied to every priced odd, each price
        /// transformed on its own with no pairing between outcomes.
        /// </summary>
        public static void PriceTransform(MarketTransformationModel model, int key, Params ruleParams)
        {
            var rules = ruleParams.Get(key);

            if (model.Market.MarketType == MarketType.MultiWayHeadToHead)
            {
                try
                {
                    // Multi-way head-to-head outcomes carry OddSide.None; each priced outcome
                    // is transformed on its own, and unpriced ones are left as they are.
                    model.Market.Odds.Where(o => o.Side == OddSide.None && o.Price.HasValue).ToList().ForEach(o =>
                    {
                        o.Price = PriceTransformer.Transform(o.Price!.Value, rules);
                    });
                }
                catch
                {
                    throw;
                }
            }
            else
            {
                // Unlike the other methods, this branch walks every distinct index in Odds without
                // applying AltFilter.
                var oddsIndex = model.Market.Odds.Select(x => x.Index).Distinct();
                foreach (var oddIndex in oddsIndex)
                {
                    // Here away holds the Home or Over odd and home the Away or Under odd. Both
                    // receive the same rules, so the labels do not change the outcome.
                    var away = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side is OddSide.Home or OddSide.Over);
                    var home = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side is OddSide.Away or OddSide.Under);
                    if (away != null && away.Price != null && home != null && home.Price != null)
                    {
                        away.Price = PriceTransformer.Transform(away.Price.Value, rules);
                        home.Price = PriceTransformer.Transform(home.Price.Value, rules);
                        // The Draw is transformed only when both sides of its index are priced; a
                        // lone priced Draw keeps its price.
                        var third = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side is OddSide.Draw);
                        if (third != null)
                        {
                            if (third.Price != null)
                            {
                                third.Price = PriceTransformer.Transform(third.Price.Value, rules);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies only to Spread markets. Price and line on both sides are replaced together from
        /// one tuple, so each side's new line stays matched to its new price.
        /// </summary>
        public static void ApplyPinnacleSpreadLine(MarketTransformationModel model)
        {
            if (model.Market.MarketType != MarketType.Spread)
            {
                return;
            }

            var validOdds = model.Market.GetValidOddIndex(model.AltFilter);

            // Index 0 is kept only when UsesPinnacleLine() returns true, while every other valid
            // index is always processed. Distinct avoids handling an index once for each odd that
            // carries it.
            var oddsIndex = model.Market.Odds.Where(o => validOdds.Contains(o.Index) && (o.Index != 0 || model.Market.UsesPinnacleLine())).Select(x => x.Index).Distinct();
            foreach (var oddIndex in oddsIndex)
            {
                var away = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Away);
                var home = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Home);
                if (away is { Price: not null } && home is { Price: not null })
                {
                    (away.Price, home.Price, away.Line, home.Line) = BaseMethods.ApplyPinnacleSpreadLine(
                        away.Price, home.Price, away.Line, home.Line, model.Market.SportId);
                }
            }
        }

        /// <summary>
        /// Applies to game totals and to both team totals, pairing Over against Under at each
        /// index.
        /// </summary>
        public static void ApplyPinnacleTotalLine(MarketTransformationModel model)
        {
            if (model.Market.MarketType != MarketType.OverUnder && model.Market.MarketType != MarketType.HomeTeamTotal && model.Market.MarketType != MarketType.AwayTeamTotal)
            {
                return;
            }

            var validOdds = model.Market.GetValidOddIndex(model.AltFilter);

            // Index 0 is filtered exactly as in the spread version.
            var oddsIndex = model.Market.Odds.Where(o => validOdds.Contains(o.Index) && (o.Index != 0 || model.Market.UsesPinnacleLine())).Select(x => x.Index).Distinct();
            foreach (var oddIndex in oddsIndex)
            {
                var over = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Over);
                var under = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Under);
                if (over?.Price != null && under?.Price != null)
                {
                    (over.Price, under.Price, var line) = BaseMethods.ApplyPinnacleTotalLine(over.Price, under.Price, over.Line);
                    // Only over.Line is passed in, and the single returned line is written to both
                    // sides so Over and Under stay on the same total.
                    over.Line = line;
                    under.Line = line;
                }
            }
        }

        /// <summary>
        /// Handles only indexes whose Draw is priced, which is the opposite of the Moneyline skip
        /// in SetMarginWithoutDraw. The three prices are margined together.
        /// </summary>
        public static void ApplyThreeWayPercentageMargins(MarketTransformationModel model)
        {
            var validOdds = model.Market.GetValidOddIndex(model.AltFilter);

            foreach (var oddIndex in validOdds)
            {

                var draw = model.Market.Odds.FirstOrDefault(o => o.Index == oddIndex && o.Side == OddSide.Draw);
                if (draw?.Price != null)
                {
                    var home = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Home);
                    var away = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Away);
                    // This finds the same Draw odd as draw above. Its price was already checked
                    // for null, so the Value read below depends on that earlier check.
                    var third = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Draw);
                    // If either Home or Away is unpriced, all three prices at the index are left
                    // as they were.
                    if (home?.Price != null && away?.Price != null)
                    {
                        (home.Price, away.Price, third.Price) = BaseMethods.ApplyThreeWayPercentageMargins(home.Price.Value, away.Price.Value, third.Price.Value);
                    }
                }
            }
        }
    }
}
