/*
 * Rewrites the prices of a market's odds in place, one odd index at a time, by pairing the Home or
 * Over odd with the Away or Under odd at that index and replacing both prices with values from
 * BaseMethods. Each public entry point takes a MarketTransformationModel and reads model.Market.
 * Most of them iterate the indexes that GetValidOddIndex returns for model.AltFilter, treating
 * index 0 as the main line and any other index as an alternate. Some steps start from the current
 * Price and others start again from OriginalPrice, so the order in which callers run them decides
 * whether earlier changes carry over.
 */
using CALDAFEN.PRIVETIX.Engine.Messages.Components;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;
using CALDAFEN.PRIVETIX.Engine.Messages.Models;

namespace CALDAFEN.PRIVETIX.Engine.Helpers;

public static partial class MarketTransformations
{
    #region ApplyTwoWayScaledMargins

    public static void ApplyTwoWayScaledMargins(MarketTransformationModel model)
    {
        // Markets for which the provider check is true are routed as key 5001 whatever their
        // stored ProviderKey is; the key only selects a branch in the private overload below.
        ushort providerKey = model.Market.IsDonBestProvider() ? (ushort)5001 : model.Market.ProviderKey;
        var validIndexes = model.Market.GetValidOddIndex(model.AltFilter);
        foreach (var oddIndex in validIndexes)
        {
            // An index with a priced Draw odd is treated as three-way and left untouched; a Draw
            // with a null Price does not block scaling.
            if (model.Market.Odds.FirstOrDefault(o => o.Index == oddIndex && o.Side == OddSide.Draw)?.Price != null)
            {
                continue;
            }

            // FirstOrDefault takes the first match, so if a Home and an Over odd share an index,
            // whichever comes first in Odds becomes side A; the same holds for Away and Under on
            // side B.
            var oddA = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Home || o.Side == OddSide.Over);
            var oddB = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Away || o.Side == OddSide.Under);

            // A missing or unpriced side skips the index, so the other side keeps its price.
            if (oddA?.Price == null || oddB?.Price == null)
            {
                continue;
            }

            (oddA.Price, oddB.Price) = ApplyTwoWayScaledMargins(oddA.Price.Value, oddB.Price.Value, oddIndex != 0, providerKey, model.Market.SportId, model.Market.LeagueId);
        }

    }

    /// <summary>
    /// Key 5001 and key 6001 each use their own BaseMethods routine, and only 5001 also receives
    /// sport and league. Any other key returns both prices unchanged, so markets from other
    /// providers pass through ApplyTwoWayScaledMargins with no effect.
    /// </summary>
    private static (int, int) ApplyTwoWayScaledMargins(int sideA, int sideB, bool isAlt, ushort providerKey, ushort sportId, uint leagueId)
    {
        return providerKey switch
        {
            5001 => BaseMethods.ApplyTwoWayScaledMarginsDonBest(sideA, sideB, isAlt, sportId, leagueId),
            6001 => BaseMethods.ApplyTwoWayScaledMarginsBetRadar(sideA, sideB, isAlt),
            _ => (sideA, sideB)
        };
    }

    #endregion

    #region ApplyTwoWayMargin

    public static void ApplyTwoWayMargin(MarketTransformationModel model)
    {
        var validIndexes = model.Market.GetValidOddIndex(model.AltFilter);
        foreach (var oddIndex in validIndexes)
        {
            if (model.Market.Odds.Where(o => o.Index == oddIndex).Any(o => o.Side == OddSide.Draw && o.Price.HasValue))
            {
                continue;
            }
            var oddA = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Home || o.Side == OddSide.Over);
            var oddB = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Away || o.Side == OddSide.Under);

            // The gate checks Price, but the new prices are built from OriginalPrice, so any
            // earlier change to Price at this index is discarded.
            if (oddA?.Price == null || oddB?.Price == null)
            {
                continue;
            }

            (oddA.Price, oddB.Price) = BaseMethods.ApplyTwoWayMargin(oddA.OriginalPrice!.Value, oddB.OriginalPrice!.Value, oddIndex != 0);

        }
    }

    /// <summary>
    /// Splits the pair into favourite and underdog with GetPriceTypes, rebuilds them, then returns
    /// the values in sideA, sideB order.
    /// </summary>
    private static (int, int) ApplyTwoWayMargin(int sideA, int sideB, bool isAlt)
    {
        var (prices, favIndex, dogIndex) = BaseMethods.GetPriceTypes(sideA, sideB);
        int fav = prices[favIndex];
        int dog = prices[dogIndex];
        decimal margin = BaseMethods.GetMargin(fav, dog);


        // A favourite of -185 or higher, for example -150, is derived from the underdog. Below
        // that, for example -200, both prices are only rounded to the nearest five.
        if (fav >= -185)
        {
            // Only the main line (index 0) rounds the underdog before the favourite is derived
            // from it; alternates keep the exact underdog price.
            if (!isAlt)
            {
                dog = BaseMethods.RoundPrice(dog);
            }

            // The margin picks the value passed to CalculateFavPrice: 5.5 or less gives 20, and
            // anything above gives 30, so a margin of 5.6 gives 30.
            ushort per = (margin <= 5.5m) ? (ushort)20 : (ushort)30;

            fav = BaseMethods.CalculateFavPrice(dog, per);
        }
        else
        {
            fav = BaseMethods.RoundToNearestFive(fav);
            dog = BaseMethods.RoundToNearestFive(dog);
        }

        // With favIndex 1, side B is the favourite, so the tuple is returned as (dog, fav) to keep
        // side A first.
        return favIndex == 0 ? (fav, dog) : (dog, fav);
    }

    #endregion


    #region ApplyDALTRule

    /// <summary>
    /// Every new price here is computed from OriginalPrice, not from the current Price, so earlier
    /// steps on these odds are overwritten.
    /// </summary>
    public static void ApplyDALTRule(MarketTransformationModel model)
    {
        var validIndexes = model.Market.GetValidOddIndex(model.AltFilter);
        foreach (var oddIndex in validIndexes)
        {

            var sideA = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(n => n.Side == OddSide.Home || n.Side == OddSide.Over);
            var sideB = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(n => n.Side == OddSide.Away || n.Side == OddSide.Under);

            if ((sideA?.Price == null) || (sideB?.Price == null))
            {
                continue;
            }

            Odd? sideTie = null;
            // Only Moneyline markets look for a Draw side; spreads and totals with a Draw odd
            // still take the two-way path, and so does a Draw odd with no price.
            if (model.Market.MarketType == MarketType.Moneyline)
            {
                sideTie = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(n => n.Side == OddSide.Draw);
            }

            // The three-way path needs both a Price and an OriginalPrice on the Draw. The continue
            // stops the two-way path from overwriting the three margined prices.
            if (sideTie?.Price != null && sideTie.OriginalPrice != null)
            {
                sideA.Price = BaseMethods.Margin(sideA.OriginalPrice!.Value, 2);
                sideB.Price = BaseMethods.Margin(sideB.OriginalPrice!.Value, 2);
                sideTie.Price = BaseMethods.Margin(sideTie.OriginalPrice!.Value, 1.5m);
                continue;
            }

            // Despite the names, probabilityMax and probabilityMin are side A's and side B's
            // probabilities and are never compared. Both are lowered by the same 0.5 before being
            // turned back into prices.
            decimal probabilityMax = BaseMethods.CalculateProbability(sideA.OriginalPrice!.Value);
            decimal probabilityMin = BaseMethods.CalculateProbability(sideB.OriginalPrice!.Value);

            sideA.Price = BaseMethods.CalculatePrice(probabilityMax - 0.5m);
            sideB.Price = BaseMethods.CalculatePrice(probabilityMin - 0.5m);
        }
    }


    #endregion

    #region CalculatePercentBasedPrice

    /// <summary>
    /// Covers every priced odd at every index and side, Draw included, and ignores AltFilter. It
    /// works from the current Price, so it compounds with earlier steps; percent is 5 when omitted.
    /// </summary>
    public static void CalculatePercentBasedPrice(MarketTransformationModel model, int percent = 5)
    {
        // ToList is used only so that List.ForEach can run over Odds.
        model.Market.Odds.ToList().ForEach(o =>
        {
            if (o.Price != null)
            {
                o.Price = BaseMethods.CalculatePercentBasedPrice(o.Price.Value, percent);
            }
        });
    }

    #endregion

    #region ApplyPinnacleBase

    /// <summary>
    /// Iterates every distinct index in Odds rather than the AltFilter ones, and does not skip
    /// indexes with a Draw. PinnacleBase receives [away, home, awayOriginal, homeOriginal], and
    /// only its first two results are written back.
    /// </summary>
    private static void PinnacleBase_forMoneyLine(MarketTransformationModel model)
    {
        var indexes = model.Market.Odds.Select(x => x.Index).Distinct();
        foreach (var oddIndex in indexes)
        {
            var oddAway = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Away);
            var oddHome = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Home);

            if (oddAway?.Price == null || oddHome?.Price == null)
            {
                continue;
            }

            var array = BaseMethods.PinnacleBase(new[] { oddAway.Price.Value, oddHome.Price.Value, oddAway.OriginalPrice!.Value, oddHome.OriginalPrice!.Value });
            oddAway.Price = array[0];
            oddHome.Price = array[1];
        }
    }

    /// <summary>
    /// Uses the same Away-then-Home layout as the moneyline variant.
    /// </summary>
    private static void PinnacleBase_forSpread(MarketTransformationModel model)
    {
        var indexes = model.Market.Odds.Select(x => x.Index).Distinct();
        foreach (var oddIndex in indexes)
        {
            var oddA = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Away);
            var oddB = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Home);

            if (oddA?.Price == null || oddB?.Price == null)
            {
                continue;
            }

            var array = BaseMethods.PinnacleBase(new[] { oddA.Price.Value, oddB.Price.Value, oddA.OriginalPrice!.Value, oddB.OriginalPrice!.Value });
            oddA.Price = array[0];
            oddB.Price = array[1];
        }
    }

    private static void PinnacleBase_forTotal(MarketTransformationModel model)
    {
        var indexes = model.Market.Odds.Select(x => x.Index).Distinct();
        foreach (var oddIndex in indexes)
        {
            // Despite the variable names, the first slot holds the Over odd and the second holds
            // the Under odd.
            var oddAway = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Over);
            var oddHome = model.Market.Odds.Where(o => o.Index == oddIndex).FirstOrDefault(o => o.Side == OddSide.Under);

            if (oddAway?.Price == null || oddHome?.Price == null)
            {
                continue;
            }

            var array = BaseMethods.PinnacleBase(new[] { oddAway.Price.Value, oddHome.Price.Value, oddAway.OriginalPrice!.Value, oddHome.OriginalPrice!.Value });
            oddAway.Price = array[0];
            oddHome.Price = array[1];
        }
    }
    #endregion


    #region Math Methods
    /// <summary>
    /// Adds add to the current Price of every priced odd at every index; unpriced odds stay null.
    /// </summary>
    public static void MathAddToPrice_ForTest(MarketTransformationModel model, int add)
    {
        model.Market.Odds.Where(o => o.Price != null).ToList().ForEach(o => o.Price += add);
    }

    #endregion
}
