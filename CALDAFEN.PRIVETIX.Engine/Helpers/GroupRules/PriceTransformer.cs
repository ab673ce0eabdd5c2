using System;
using CALDAFEN.PRIVETIX.Engine.Helpers;

namespace CALDAFEN.PRIVETIX.Engine.Helpers.GroupRules;

public static class PriceTransformer
{
    /// <summary>
    /// Transform base_price by opts, that is from the params.
    /// Determine whether the base_price is dog or fav. Transform them to the respective function.
    /// </summary>
    /// <param name="price"></param>
    /// <param name="rules"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public static int Transform(int price, FavoriteUnderdog rules)
    {
        if (price == 0) throw new ArgumentException("Price is out of valid ranges");

        return price <= 0
            ? TransformPriceByFavOpts(price, rules.Favorite)
            : TransformPriceByDogOpts(price, rules.Underdog);
    }
    
    /// <summary>
    /// Transform base_price when it is dog
    /// </summary>
    /// <param name="price"></param>
    /// <param name="opts"></param>
    /// <returns></returns>
    private static int TransformPriceByDogOpts(int price, FavDog opts)
    {
        // Prices up to the last table price use a lookup; higher ones extend the last table diff
        // by whole leg steps.
        var variation = price <= opts.LastPrice
            ? FindVariationValue(price, opts)
            : (int)CalculateVariationValue(price, opts);
        
        return BaseMethods.MathSubtractToPrice(price, variation, false);
    }
    
    /// <summary>
    /// Transform base_price when it is fav
    /// </summary>
    /// <param name="price"></param>
    /// <param name="opts"></param>
    /// <returns></returns>
    private static int TransformPriceByFavOpts(int? price, FavDog opts)
    {
        var fav = opts as Favorite;
        float? modified = price;
       
        // For favourites the table covers prices from 0 down to LastPrice; more negative prices
        // use the factor formula.
        if (modified >= fav.LastPrice)
        {
            int variation = FindVariationValue((int)price, opts);
            return BaseMethods.MathSubtractToPrice((int)price, variation, false);
        }

        float factor = CalculateVariationFactor((int)price, fav);
        // Example: price -300, factor 1.1, correction 5 gives floor(-330) + 5 = -325.
        return (int)(Math.Floor((float)price * factor) + fav.FactorCorrection);
    }
    
    /// <summary>
    /// Find price out of table, if not, calculate value
    /// </summary>
    /// <param name="price"></param>
    /// <param name="opts"></param>
    /// <returns></returns>
    /// <exception cref="Exception"></exception>
    private static int FindVariationValue(int price, FavDog opts)
    {
        var found = 0;

        if (price > 0)
        {
            found = FindDogVariationValue(price, opts);
        }

        if (price < 0)
        {
            found = FindFavVariationValue(price, opts);
        }

        // A zero diff is treated as not found, so table diffs must never be zero.
        if (found == 0)
        {
            throw new Exception("Not defined the result price");
        }

        return found;
    }
    
    /// <summary>
    /// Find favorite variation value
    /// </summary>
    /// <param name="price"></param>
    /// <param name="opts"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    private static int FindFavVariationValue(int price, FavDog opts)
    {
        int? found = null;
        int last = 0;
        foreach (var rule in opts.Table)
        {
            // On the first row last is 0, so that row covers every price from its own price up to
            // -1.
            if (price >= rule.price && price < last)
            {
                found = rule.diff;
                break;
            }

            last = rule.price;
        }

        if (found == null) throw new ArgumentException("Factor is not found");

        return (int)found;
    }
    
    /// <summary>
    /// Find dog variation value
    /// </summary>
    /// <param name="price"></param>
    /// <param name="opts"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    private static int FindDogVariationValue(int? price, FavDog opts)
    {
        int? found = null;
        int last = 0;
        foreach (var rule in opts.Table)
        {
            if (price > last && price <= rule.price)
            {
                found = rule.diff;
                break;
            }

            last = rule.price;
        }

        if (found == null) throw new ArgumentException("Factor is not found");

        return (int)found;
    }
    
    /// <summary>
    /// Calculate variation value
    /// </summary>
    /// <param name="price"></param>
    /// <param name="opts"></param>
    /// <returns></returns>
    private static float CalculateVariationValue(int price, FavDog opts)
    {
        var lastPriceValue = FindVariationValue((int)opts.LastPrice, opts);
        // Integer division: with LegsBase 200, LegsSize 50 and price 330 the step count is 130 /
        // 50 = 2, which is added to the last table diff.
        var divide = (float)Math.DivRem((int)(price - opts.LegsBase), (int)opts.LegsSize, out _);

        return lastPriceValue + divide;
    }
    
    /// <summary>
    /// Calculate variation factor
    /// </summary>
    /// <param name="price"></param>
    /// <param name="opts"></param>
    /// <returns></returns>
    private static float CalculateVariationFactor(int price, Favorite opts)
    {
        // Uses the price's magnitude; for example |−350| − 300 = 50, and 50 / 25 = 2 steps, each
        // worth LegsFactor.
        float divide = Math.DivRem((int)(Math.Abs(price) - opts.LegsBase), (int)opts.LegsSize, out _) * opts.LegsFactor;

        return opts.LegsBaseFactor + divide;
    }
}
