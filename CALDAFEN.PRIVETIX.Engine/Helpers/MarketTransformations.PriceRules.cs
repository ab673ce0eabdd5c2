/*
 * Price rules that change a market's odds in place. Each rule takes the odd indexes returned by
 * model.Market.GetValidOddIndex(model.AltFilter) and, for each index, pairs the first Away-or-Over
 * odd with the first Home-or-Under odd, plus any Draw odd. It then writes prices computed by
 * BaseMethods back onto those odd objects, or clears Price and Line to drop them. Some rules work
 * from the current Price, so they stack on earlier rules. SetMargin, VIPClubAction and the
 * fallback branch of MakeLineXCentsFor165 start again from OriginalPrice, which no code here
 * writes. The order in which rules run therefore changes the final prices.
 */
using System.Linq;

using CALDAFEN.PRIVETIX.Engine.Helpers.GroupRules;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;
using CALDAFEN.PRIVETIX.Engine.Messages.Models;

namespace CALDAFEN.PRIVETIX.Engine.Helpers
{
    public static partial class MarketTransformations
    {
        /// <summary>
        /// Only two-way indexes are adjusted: an index with a priced Draw odd is skipped. An index
        /// where either side has no price is left as it is. BaseMethods returns the pair in the
        /// order (Away/Over, Home/Under), and the tuple assignment writes both back together.
        /// </summary>
        public static void ApplyTwoWayCrisRule(MarketTransformationModel model)
        {
            foreach (var oddIndex in model.Market.GetValidOddIndex(model.AltFilter))
            {
                if (!model.Market.Odds.Where(o => o.Index == oddIndex).Any(o => o.Side == OddSide.Draw && o.Price.HasValue))
                {
                    var oddHigher = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Away || o.Side == OddSide.Over);
                    var oddLower = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Home || o.Side == OddSide.Under);
                    if (oddLower?.Price != null && oddHigher?.Price != null)
                    {
                        (oddHigher.Price, oddLower.Price) = BaseMethods.ApplyTwoWayCrisRule(oddHigher.Price.Value, oddLower.Price.Value);
                    }
                }
            }
        }
        /// <summary>
        /// Applies BaseMethods.MakeLineXCents to every valid index that has both sides priced,
        /// passing toFavEdge and cents through unchanged. cents defaults to 20. Draw odds are never
        /// read or changed, so a three-way index gets only its two outer prices rewritten.
        /// </summary>
        public static void MakeLineXCents(MarketTransformationModel model, int toFavEdge, ushort cents = 20)
        {
            foreach (var oddIndex in model.Market.GetValidOddIndex(model.AltFilter))
            {
                var oddOver = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Away || o.Side == OddSide.Over);
                var oddUnder = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Home || o.Side == OddSide.Under);
                if (oddOver?.Price != null && oddUnder?.Price != null)
                {
                    (var fullOverT, var fullUnderT) = BaseMethods.MakeLineXCents(oddOver.Price.Value, oddUnder.Price.Value, toFavEdge, cents);
                    oddOver.Price = fullOverT;
                    oddUnder.Price = fullUnderT;
                }
            }
        }
        /// <summary>
        /// Picks one of two rules per index. GetPriceTypes classifies the current prices and also
        /// returns which entry to test. If that entry exceeds toFavEdge and the index has no priced
        /// draw, the line is moved by cents. Otherwise the prices are rebuilt from OriginalPrice
        /// with margin value.
        /// </summary>
        public static void MakeLineXCentsFor165(MarketTransformationModel model, int toFavEdge, ushort cents, decimal value)
        {
            foreach (var oddIndex in model.Market.GetValidOddIndex(model.AltFilter))
            {
                var oddOver = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Away || o.Side == OddSide.Over);
                var oddUnder = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Home || o.Side == OddSide.Under);
                var oddDraw = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Draw);
                (var priceType, var selectedPriceIndex, _) = BaseMethods.GetPriceTypes(oddOver.Price.Value, oddUnder.Price.Value);
                if (priceType[selectedPriceIndex] > toFavEdge && !model.Market.Odds.Any(o => o.Index == oddIndex && o.Side == OddSide.Draw && o.Price.HasValue))
                {
                    if (oddOver?.Price != null && oddUnder?.Price != null)
                    {
                        (var fullOverT, var fullUnderT) = BaseMethods.MakeLineXCents(oddOver.Price.Value, oddUnder.Price.Value, toFavEdge, cents);
                        oddOver.Price = fullOverT;
                        oddUnder.Price = fullUnderT;
                    }
                }
                else
                {
                    (var fullOverT, var fullUnderT, var fullDrawT) = BaseMethods.SetMargin(value, oddOver.OriginalPrice, oddUnder.OriginalPrice, oddDraw?.OriginalPrice);
                    // This branch overwrites the current prices with values derived from the
                    // original prices, so price changes made by earlier rules are discarded for
                    // this index.
                    oddOver.Price = fullOverT;
                    oddUnder.Price = fullUnderT;
                    // A Draw price is written only when a Draw odd exists. When there is none,
                    // SetMargin was given null for it.
                    if (oddDraw != null)
                    {
                        oddDraw.Price = fullDrawT;
                    }
                }
            }
        }
        /// <summary>
        /// The mode is read from ruleParams once, using key, and the same mode is used for every
        /// index. Both sides must currently be priced for an index to qualify. The new prices are
        /// built from OriginalPrice, not from the current Price.
        /// </summary>
        public static void VIPClubAction(MarketTransformationModel model, int key, Params ruleParams)
        {
            var mode = ruleParams.Get(key);
            foreach (var oddIndex in model.Market.GetValidOddIndex(model.AltFilter))
            {
                var oddOver = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Away || o.Side == OddSide.Over);
                var oddUnder = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Home || o.Side == OddSide.Under);
                var oddDraw = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Draw);
                if (oddOver?.Price != null && oddUnder?.Price != null)
                {
                    (var fullOverT, var fullUnderT, var fullDrawT) = BaseMethods.VIPClubTransform(oddOver.OriginalPrice, oddUnder.OriginalPrice, mode, oddDraw?.OriginalPrice);
                    oddOver.Price = fullOverT;
                    oddUnder.Price = fullUnderT;
                    if (oddDraw != null)
                    {
                        oddDraw.Price = fullDrawT;
                    }
                }
            }
        }
        /// <summary>
        /// Clears Price on every odd, whatever its side, whose index is valid under the filter.
        /// Rules that need both sides priced will then skip those indexes.
        /// </summary>
        public static void IgnoreOdds(MarketTransformationModel model)
        {
            model.Market.Odds.Where(o => model.Market.GetValidOddIndex(model.AltFilter).Contains(o.Index)).ToList().ForEach(o => o.Price = null);
        }
        /// <summary>
        /// Unlike IgnoreOdds, this also clears Line on Spread markets. Other market types keep
        /// their lines and lose only their prices.
        /// </summary>
        public static void IgnoreLines(MarketTransformationModel model)
        {
            var oddIndexes = model.Market.GetValidOddIndex(model.AltFilter);
            // With no valid indexes there is nothing to clear, so the method leaves early.
            if (!oddIndexes.Any()) return;
            if (model.Market.MarketType == MarketType.Spread)
            {
                model.Market.Odds.Where(o => oddIndexes.Contains(o.Index)).ToList().ForEach(o => o.Line = null);
            }
            model.Market.Odds.Where(o => oddIndexes.Contains(o.Index)).ToList().ForEach(o => o.Price = null);
        }
        /// <summary>
        /// Acts only when SportId is 3, and only on index 0, ignoring AltFilter. If index 0 has a
        /// priced Draw, every odd at that index loses its price. An index 0 without a priced draw
        /// is left as it is.
        /// </summary>
        public static void IgnoreMoneyLines(MarketTransformationModel model)
        {
            if (model.Market.SportId != 3) return;
            if (model.Market.Odds.Where(o => o.Index == 0).Any(o => o.Side == OddSide.Draw && o.Price.HasValue))
            {
                model.Market.Odds.Where(o => o.Index == 0).ToList().ForEach(o => o.Price = null);
            }
        }
        public static void UsesSpecialPrices(MarketTransformationModel model)
        {

            // Only total markets and Spread markets are checked. Any other market type returns
            // without recording anything.
            if (!model.Market.IsTotal() && model.Market.MarketType != MarketType.Spread) return;
            foreach (var oddIndex in model.Market.GetValidOddIndex(model.AltFilter))
            {
                var oddOver = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Away || o.Side == OddSide.Over);
                var oddUnder = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Home || o.Side == OddSide.Under);
                if (oddOver?.Price != null && oddUnder?.Price != null)
                {
                    // Prices are cast to int and checked against the league. Matching indexes are
                    // only recorded in OddsIndexUsesSpecialPrices; no price is changed here.
                    if (BaseMethods.UsesSpecialPrices(model.Market.LeagueId, [(int)oddOver.Price, (int)oddUnder.Price]))
                    {
                        model.Market.OddsIndexUsesSpecialPrices.Add(oddIndex);
                    }
                }
            }
        }
        public static void MathAddToPrice(MarketTransformationModel model, int add)
        {
            // Only odds that already have a price and sit at a valid index are changed. Each one
            // gets its own BaseMethods.MathAddToPrice result, so unpriced odds stay null.
            model.Market.Odds.Where(o => model.Market.GetValidOddIndex(model.AltFilter).Contains(o.Index) && o.Price.HasValue).ToList().ForEach(o => o.Price = BaseMethods.MathAddToPrice((int)o.Price, add));
        }
        public static void MathSubtractToPrice(MarketTransformationModel model, int sub, bool use105 = false)
        {
            // The same selection as MathAddToPrice. use105 is forwarded unchanged to
            // BaseMethods.MathSubtractToPrice.
            model.Market.Odds.Where(o => model.Market.GetValidOddIndex(model.AltFilter).Contains(o.Index) && o.Price.HasValue).ToList().ForEach(o => o.Price = BaseMethods.MathSubtractToPrice((int)o.Price, sub, use105));
        }
        /// <summary>
        /// Both sides must currently be priced, but the margin is applied to OriginalPrice. For
        /// example, after MathAddToPrice has run, this rule still starts from the untouched
        /// original prices.
        /// </summary>
        public static void SetMargin(MarketTransformationModel model, decimal value)
        {
            foreach (var oddIndex in model.Market.GetValidOddIndex(model.AltFilter))
            {
                var oddOver = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Away || o.Side == OddSide.Over);
                var oddUnder = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Home || o.Side == OddSide.Under);
                var draw = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Draw);
                if (oddOver?.Price != null && oddUnder?.Price != null)
                {
                    (var fullOver, var fullUnder, var fullDraw) = BaseMethods.SetMargin(value, oddOver.OriginalPrice, oddUnder.OriginalPrice, draw?.OriginalPrice);
                    oddOver.Price = fullOver;
                    oddUnder.Price = fullUnder;
                    if (draw != null)
                    {
                        draw.Price = fullDraw;
                    }
                }
            }
        }
    }
}
