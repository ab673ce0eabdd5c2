/*
 * Static helpers that reshape American odds (a negative price is the stake to win 100, a positive
 * one the win on 100) for two- and three-way markets, with several helpers folding values strictly
 * between -100 and 100 by 200. Most two-way methods first call GetPriceTypes to tell the favorite
 * (lower price) from the underdog. They then adjust the pair through shared primitives such as
 * GetPriceDiff, CalculateDogPrice, CalculateFavPrice, Margin and the rounding helpers, and return
 * it in the caller's order. Margin-based methods convert to implied probability in percent and
 * back. The class holds no state, but the rule methods that take an int[] change it in place, so
 * CalculateScaleBasedPrice passes them a copy.
 */
using CALDAFEN.PRIVETIX.Engine.Helpers.GroupRules;
using static CALDAFEN.PRIVETIX.Engine.Helpers.CommonHelpers;

namespace CALDAFEN.PRIVETIX.Engine.Helpers
{
    public static class BaseMethods
    {
        /// <summary>
        /// Moves the favorite 5 cents. Above -150 the underdog is rebuilt 10 cents away; otherwise
        /// the underdog also moves by 5. Example: -140/+120 becomes -135, and
        /// CalculateDogPrice(-135, 10) gives 125.
        /// </summary>
        public static (int priceA, int priceB) ApplyTwoWayCrisRule(int sideA, int sideB)
        {
            var (prices, fav, dog) = GetPriceTypes(sideA, sideB);

            int favPrice = prices[fav];
            int dogPrice = prices[dog];

            int newFavPrice;
            int newDogPrice;

            if (favPrice > -150)
            {
                newFavPrice = MathAddToPrice(favPrice, 5);
                newDogPrice = CalculateDogPrice(newFavPrice, 10);
            }
            else
            {
                newFavPrice = MathAddToPrice(favPrice, 5);
                newDogPrice = MathAddToPrice(dogPrice, 5);
            }

            // fav is 0 when sideA is the favorite or the prices tie, so this puts each new price
            // back in its input slot.
            return fav == 0 ? (newFavPrice, newDogPrice) : (newDogPrice, newFavPrice);
        }
        /// <summary>
        /// With a draw, Margin adds 2 points of implied probability to each side and 1.5 to the
        /// draw. Without one, each side loses 0.5 point and is repriced by CalculatePrice, e.g.
        /// -110 (52.38%) becomes 51.88% and -108. Each result then passes through
        /// PriceTransformer.Transform. originalAwayOver and originalHomeUnder must be non-null,
        /// since .Value throws InvalidOperationException.
        /// </summary>
        public static (int? away, int? home, int? draw) VIPClubTransform(int? originalAwayOver, int? originalHomeUnder, FavoriteUnderdog favoriteUnderdog, int? originalDraw = null)
        {
            int? awayOver;
            int? homeUnder;
            // Starting from the original keeps draw null when no draw price is given, which also
            // skips its transform below.
            int? draw = originalDraw;
            if (originalDraw != null)
            {
                homeUnder = Margin(originalHomeUnder.Value, 2);
                awayOver = Margin(originalAwayOver.Value, 2);
                draw = Margin(originalDraw.Value, 1.5M);
            }
            else
            {
                decimal probHomeUnder = CalculateProbability(originalHomeUnder.Value);
                decimal probAwayOver = CalculateProbability(originalAwayOver.Value);
                homeUnder = CalculatePrice(probHomeUnder - 0.5M);
                awayOver = CalculatePrice(probAwayOver - 0.5M);
            }

            awayOver = PriceTransformer.Transform(awayOver.Value, favoriteUnderdog);
            homeUnder = PriceTransformer.Transform(homeUnder.Value, favoriteUnderdog);
            if (draw != null)
            {
                draw = PriceTransformer.Transform(draw.Value, favoriteUnderdog);
            }

            return (awayOver, homeUnder, draw);
        }
        /// <summary>
        /// Moves a no-draw pair to a margin of value points: the gap to the current margin is
        /// halved and added to each side's probability. Example: -110/-110 has a margin of 4.76;
        /// for 5, each side gains 0.119, 52.38% becomes 52.5%, and Margin returns -111 for both.
        /// </summary>
        public static (int? away, int? home) SetOddsMargin(decimal value, int? originalAwayOver, int? originalHomeUnder) //si no hay empate
        {
            decimal originalMargin = GetMargin(originalHomeUnder.Value, originalAwayOver.Value);
            decimal newAwayIncrement = (value - originalMargin) / 2;
            int awayOver = Margin(originalAwayOver.Value, newAwayIncrement);
            int homeUnder = Margin(originalHomeUnder.Value, newAwayIncrement);
            return (awayOver, homeUnder);
        }
        /// <summary>
        /// Without a draw this is the SetOddsMargin split. With a draw, value is ignored and the
        /// fixed 2/2/1.5 point increases apply.
        /// </summary>
        public static (int? away, int? home, int? draw) SetMargin(decimal value, int? originalAwayOver, int? originalHomeUnder, int? originalDraw = null) //juegos de americano
        {
            int? homeUnder;
            int? awayOver;
            int? draw = null;
            if (originalDraw == null) //Si no hay empate
            {
                decimal originalMargin = GetMargin(originalHomeUnder.Value, originalAwayOver.Value);
                decimal newAwayIncrement = (value - originalMargin) / 2;
                homeUnder = Margin(originalHomeUnder.Value, newAwayIncrement);
                awayOver = Margin(originalAwayOver.Value, newAwayIncrement);
            }
            else
            {
                homeUnder = Margin(originalHomeUnder.Value, 2);
                awayOver = Margin(originalAwayOver.Value, 2);
                draw = Margin(originalDraw.Value, 1.5M);
            }

            return (awayOver, homeUnder, draw);
        }
        /// <summary>
        /// Adds interest percentage points to the price's implied probability and converts back.
        /// The positive or negative formula is chosen by the sign of the input price, not of the
        /// result. At 100% or more the price is returned unchanged. Example: +120 with 2 is 45.45%
        /// + 2 = 47.45%, so 100 / 0.4745 - 100 = 110.75, rounded to 111.
        /// </summary>
        public static int Margin(int price, decimal interest)
        {
            decimal probOfPrice = (CalculateProbability(price) + interest) / 100.0M;
            decimal result;
            if (probOfPrice >= decimal.One) return price;
            if (price > 0)
            {
                result = (new decimal(100) / probOfPrice) - 100.0M;
            }
            else
            {
                result = decimal.MinusOne * (probOfPrice * 100.0M / (decimal.One - probOfPrice));
            }

            // The formula picked by the input sign can land between -100 and 100 when the
            // probability crosses 50%. Shifting by 200 moves it across, e.g. +105 with 2 points
            // gives 96.9, then -103.1, rounded to -103.
            if (result > decimal.Zero && result < 100.0M)
            {
                result = result - 200.0M;
            }

            // Mirror case: -105 with -2 points gives -96.9, shifted to 103.1 and rounded to 103.
            if (result < decimal.Zero && result > -100.0M)
            {
                result = result + 200.0M;
            }

            return (int)(Math.Round(result, MidpointRounding.AwayFromZero));
        }
        /// <summary>
        /// True when the league is in the fixed list and the lowest price is -110 or higher; e.g.
        /// -105/-115 fails on -115. Min throws on an empty prices array, but only for a listed
        /// league because &amp;&amp; short-circuits.
        /// </summary>
        public static bool UsesSpecialPrices(long idLeague, params int[] prices)
        {
            long[] specialLeagues = [
                487,  //GER - BUNDESLIGA
                488,  //GER - BUNDESLIGA 2
                5270, //SUE - ALLSVENSKAN
                198606, //FRA - LIGUE 1
                198921, //ESP - LA LIGA
                200665, //ITE - SERIE A
                337862, //FRA - LIGUE 2
                1456, //ENG - PREM. LEAGUE
                5445, //ARG - SUPERLIGA
                199272, //ARG - Copa Argentina
                199275, //ARG - Primera B Nacional
                199772, //POR - Liga Portugal
                345751, //ENG - EFL Cup
            ];

            return specialLeagues.Contains(idLeague) && prices.Min() >= -110;
        }

        #region ApplyLines

        /// <summary>
        /// Slots 0 and 1 are boxed int? prices, 2 and 3 boxed decimal? lines, and 4 a boxed ushort.
        /// Unboxing needs these exact types, so a boxed int at slot 4 throws InvalidCastException.
        /// A side at -120 or lower gets a new line, and the other line becomes its negation (0
        /// stays 0). Home is checked second, so when both qualify the home result sets both lines.
        /// Prices come back null.
        /// </summary>
        public static (int? awayPrice, int? homePrice, decimal? awayLine, decimal? homeLine) ApplyPinnacleSpreadLine(params object[] arrValues)
        {
            int? awayPrice = (int?)arrValues[0];
            int? homePrice = (int?)arrValues[1];
            decimal? awayLine = (decimal?)arrValues[2];
            decimal? homeLine = (decimal?)arrValues[3];
            ushort sportId = (ushort)arrValues[4];

            if (awayPrice.Value <= -120)
            {
                awayLine = CalculatePinnacleSpreadLine(awayPrice.Value, awayLine.Value, sportId);
                homeLine = awayLine > 0 ? -awayLine : Math.Abs(awayLine.Value);
            }

            if (homePrice.Value <= -120)
            {
                homeLine = CalculatePinnacleSpreadLine(homePrice.Value, homeLine.Value, sportId);
                awayLine = homeLine > 0 ? -homeLine : Math.Abs(homeLine.Value);
            }

            return (null, null, awayLine, homeLine);
        }

        /// <summary>
        /// An over at -120 or lower raises the line; an under at -120 or lower lowers it, starting
        /// from any line the over step already moved. A null price compares false and is skipped,
        /// but a qualifying price with a null line throws on line.Value.
        /// </summary>
        public static (int? awaytotal, int? hometotal, decimal? totalLine) ApplyPinnacleTotalLine(int? over, int? under, decimal? line)
        {
            if (over <= -120)
            {
                line = CalculatePinnacleTotalLine(over.Value, line.Value, "over");
            }

            if (under <= -120)
            {
                line = CalculatePinnacleTotalLine(under.Value, line.Value, "under");
            }

            return (awaytotal: null, hometotal: null, totalLine: line);
        }

        #endregion //ApplyLines

        #region ApplyMargins

        public static (int pHome, int pAway, int pDraw) ApplyThreeWayPercentageMargins(int home, int away, int draw)
        {
            return (home, away, draw);
        }

        /// <summary>
        /// For a favorite of -185 or better, the underdog is rounded with RoundPrice unless isAlt.
        /// The favorite is then rebuilt 20 cents away, or 30 when the original margin exceeds 5.5;
        /// e.g. -130/+110 (margin 4.14) gives CalculateFavPrice(110, 20) = -130. Heavier favorites
        /// only have both prices rounded to five. The margin is measured before rounding.
        /// </summary>
        public static (int priceA, int priceB) ApplyTwoWayMargin(int sideA, int sideB, bool isAlt)
        {
            var (prices, fav, dog) = GetPriceTypes(sideA, sideB);

            var favPrice = prices[fav];
            var dogPrice = prices[dog];
            var margin = GetMargin(favPrice, dogPrice);

            if (favPrice >= -185)
            {
                if (!isAlt)
                {
                    dogPrice = RoundPrice(dogPrice);
                }

                int diff = (margin <= 5.5M) ? 20 : 30;
                favPrice = CalculateFavPrice(dogPrice, (ushort)diff);
            }
            else
            {
                favPrice = RoundToNearestFive(favPrice);
                dogPrice = RoundToNearestFive(dogPrice);
            }

            return fav == 0 ? (favPrice, dogPrice) : (dogPrice, favPrice);
        }

        /// <summary>
        /// Matches ApplyTwoWayMargin from -131 up; a favorite below -131 returns both prices
        /// untouched rather than rounded.
        /// </summary>
        public static (int priceA, int priceB) ApplyTwoWayScaledMarginsBetRadar(int sideA, int sideB, bool isAlt)
        {
            var (prices, fav, dog) = GetPriceTypes(sideA, sideB);

            var favPrice = prices[fav];
            var dogPrice = prices[dog];
            var margin = GetMargin(favPrice, dogPrice);

            if (favPrice < -131)
            {
                return fav == 0 ? (favPrice, dogPrice) : (dogPrice, favPrice);
            }

            if (!isAlt)
            {
                dogPrice = RoundPrice(dogPrice);
            }

            int diff = (margin <= 5.5M) ? 20 : 30;

            favPrice = CalculateFavPrice(dogPrice, (ushort)diff);
            
            return fav == 0 ? (favPrice, dogPrice) : (dogPrice, favPrice);
        }

        /// <summary>
        /// Both helpers take and return (favorite, underdog); the final line restores input order.
        /// </summary>
        public static (int priceA, int priceB) ApplyTwoWayScaledMarginsDonBest(int sideA, int sideB, bool isAlt, ushort sportId, uint leagueId)
        {
            var (prices, fav, dog) = GetPriceTypes(sideA, sideB);

            var favPrice = prices[fav];
            var dogPrice = prices[dog];

            if (isAlt)
            {
                (favPrice, dogPrice) = SetAlternativeLine(favPrice, dogPrice);
            }
            else
            {
                (favPrice, dogPrice) = SetMainLine(favPrice, dogPrice, sportId, leagueId);
            }

            return fav == 0 ? (favPrice, dogPrice) : (dogPrice, favPrice);
        }

        /// <summary>
        /// A favorite of -150 or better loses half the shortfall from a 30-cent spread, then
        /// MakeLineXCentsIfNeeded resets the underdog if still under 30. Example: -120/+100 is 20
        /// cents apart, so -125, and the underdog becomes CalculateDogPrice(-125, 30) = -105. A
        /// spread over 30 gives a negative shortfall and raises the favorite. Heavier favorites are
        /// set to a 5.5-point margin split evenly.
        /// </summary>
        private static (int, int) SetAlternativeLine(int favoritePrice, int comebackPrice)
        {
            if (favoritePrice >= -150)
            {
                float margin = (30 - GetPriceDiff(favoritePrice, comebackPrice)) / 2f;

                favoritePrice = AdjustPrice((int)Math.Round(favoritePrice - margin, MidpointRounding.AwayFromZero));

                (favoritePrice, comebackPrice) = MakeLineXCentsIfNeeded(favoritePrice, comebackPrice, 30);
            }
            else
            {
                var originalMargin = GetMargin(favoritePrice, comebackPrice);

                var newMargin = new decimal(5.5) - originalMargin;

                newMargin = newMargin / new decimal(2);

                favoritePrice = Margin(favoritePrice, newMargin);

                comebackPrice = Margin(comebackPrice, newMargin);
            }

            return (favoritePrice, comebackPrice);
        }

        /// <summary>
        /// The steps run in sequence, so one line can get several. Favorites below -131 go to a
        /// 4-point margin. Hockey and basketball then lose 5 on both prices. Last, the UFC/MMA
        /// league and hockey are pushed to a 30-cent spread when the favorite is above -151, so
        /// hockey gets both adjustments.
        /// </summary>
        private static (int, int) SetMainLine(int favoritePrice, int comebackPrice, ushort sportId, uint leagueId)
        {
            if (favoritePrice < -131)
            {
                var originalMargin = GetMargin(favoritePrice, comebackPrice);

                var newMargin = new decimal(4) - originalMargin;

                newMargin = newMargin / new decimal(2);

                favoritePrice = Margin(favoritePrice, newMargin);

                comebackPrice = Margin(comebackPrice, newMargin);
            }

            if (sportId == (ushort)ELRIRIOSportId.Hockey || sportId == (ushort)ELRIRIOSportId.Basketball)
            {
                favoritePrice = MathSubtractToPrice(favoritePrice, 5);

                comebackPrice = MathSubtractToPrice(comebackPrice, 5);
            }

            if (leagueId == (uint)ElririoLeagueId.UfcAndMmaFights)
            {
                (favoritePrice, comebackPrice) = MakeLineXCents(favoritePrice, comebackPrice, -151, 30);
            }

            if (sportId == (ushort)ELRIRIOSportId.Hockey)
            {
                (favoritePrice, comebackPrice) = MakeLineXCents(favoritePrice, comebackPrice, -151, 30);
            }

            return (favoritePrice, comebackPrice);
        }

        #endregion //ApplyMargins

        /// <summary>
        /// Takes the first argument as the favorite and recalculates the underdog only when the
        /// pair is closer than cents, leaving wider spreads alone.
        /// </summary>
        public static (int fav, int dog) MakeLineXCentsIfNeeded(int favoritePrice, int comebackPrice, ushort cents = 20)
        {
            if (GetPriceDiff(favoritePrice, comebackPrice) < cents)
            {
                comebackPrice = CalculateDogPrice(favoritePrice, cents);
            }

            return (favoritePrice, comebackPrice);
        }

        /// <summary>
        /// Above toFavEdge, half the gap to the target spread comes off the favorite and the
        /// underdog is set exactly cents away. Example: -140/+120 with 30 is 20 apart, so -145 and
        /// 115. Prices at or below the edge pass through.
        /// </summary>
        public static (int priceA, int priceB) MakeLineXCents(int sideA, int sideB, int toFavEdge, ushort cents = 20)
        {
            var (prices, fav, dog) = GetPriceTypes(sideA, sideB);
            int favPrice = prices[fav];
            int dogPrice = prices[dog];

            if (favPrice > toFavEdge)
            {
                float margin = (cents - GetPriceDiff(favPrice, dogPrice)) / 2f;

                // The value is rounded away from zero before the int cast, and AdjustPrice folds
                // any result between -100 and 100.
                favPrice = AdjustPrice((int)Math.Round(favPrice - margin, MidpointRounding.AwayFromZero));

                dogPrice = CalculateDogPrice(favPrice, cents);
            }

            return fav == 0 ? (favPrice, dogPrice) : (dogPrice, favPrice);
        }

        #region RoundPrices
        public static int RoundToNearestFive(int price)
        {
            return RoundToNearestFactor(price, factor: 5);
        }

        public static int RoundToNearestTen(int price)
        {
            return RoundToNearestFactor(price, factor: 10);
        }

        public static int RoundToNearestFifty(int price)
        {
            return RoundToNearestFactor(price, factor: 50);
        }

        /// <summary>
        /// A sum strictly between -100 and 0 becomes 105 (-102 + 5 = -97 gives 105), and exactly
        /// -100 becomes 100.
        /// </summary>
        public static int MathAddToPrice(int price, int add)
        {
            int result = price + add;

            if (result < 0 && result > -100)
            {
                result = 105;
            }

            if (result == -100)
            {
                result = 100;
            }

            return result;
        }

        /// <summary>
        /// A result strictly between 0 and 100 moves below -100, by default as result - 200 (103 -
        /// 5 = 98 gives -102), or always -105 with use105. For 100 - 5 = 95, both give -105.
        /// </summary>
        public static int MathSubtractToPrice(int price, int sub, bool use105 = false)
        {
            int result = price - sub;
            if (result > 0 && result < 100)
            {
                if (use105)
                {
                    result = -105;
                }
                else
                {
                    result = -100 - (100 - result);
                }
            }
            return result;
        }

        public static int RoundNearestBaseDown(int number, int @base, int deviation = 0)
        {
            int result = number;
            if (number != 0)
            {
                result = (int)Math.Floor((float)(number - deviation) / @base) * @base;
            }
            return result;
        }

        /// <summary>
        /// Takes percent of the absolute price off (truncated by the int cast), subtracts 5, then
        /// rounds (p + 2.5) / 5 away from zero to a multiple of five. Example with 5%: -200 goes to
        /// -210, then -215, and -212.5 / 5 = -42.5 rounds to -43, so -215. A result from 0 to 99
        /// becomes -105.
        /// </summary>
        public static int CalculatePercentBasedPrice(int price, int percent = 5)
        {
            price = (int)(price - (Math.Abs(price) * (percent / 100.0)));
            price += -5;
            price = (int)Math.Round((price + 2.5) / 5.0, MidpointRounding.AwayFromZero) * 5;

            if ((price < 100) && (price >= 0))
                price = -105;

            return price;
        }

        #endregion //RoundPrices

        /// <summary>
        /// Handles exactly two prices and returns the input array itself when the count differs or
        /// both are positive. Favorites of -185 or better go to a rule method that edits the copy
        /// and reports whether it settled the line; heavier ones are cut 5% each. If not settled
        /// and either price rose, both fall back to their originals. Example in a non-hockey other
        /// sport: -148/+124 gets -150/+125, the underdog rose, so -150/+120.
        /// </summary>
        public static int[] CalculateScaleBasedPrice(bool isMajorAmericanSport, ushort sportId, bool isProps = false, params int[] arrprices)
        {
            if (arrprices.Length != 2) return arrprices;
            if (arrprices[0] > 0 && arrprices[1] > 0)
            {
                return arrprices;
            }

            int[] tempArr = new int[2];
            int[] originalArr = new int[2];
            Array.Copy(arrprices, tempArr, 2);
            Array.Copy(arrprices, originalArr, 2);

            int keymin = 0;
            int keymax = 0;

            // Equal prices would give IndexOf the same index for min and max, so the tie is split
            // as 0 and 1.
            if (tempArr[0] == tempArr[1])
            {
                keymin = 0;
                keymax = 1;
            }
            else
            {
                keymin = Array.IndexOf(tempArr, tempArr.Min());
                keymax = Array.IndexOf(tempArr, tempArr.Max());
            }

            bool check = false;

            if (tempArr[keymin] >= -185)
            {
                if (isMajorAmericanSport)
                {
                     // isMajorAmericanSport is true here, so the props overload always uses its
                     // wider 30-cent variant.
                     check = isProps 
                        ? MajorSportRule(isMajorAmericanSport, tempArr, keymin, keymax) 
                        : MajorSportRule(tempArr, keymin, keymax);
                }
                else
                {
                    check = OtherSportRule(sportId, tempArr, keymin, keymax);
                }
            }
            else
            {
                if (tempArr[keymin] < -185)
                {
                    tempArr[keymin] = CalculatePercentBasedPrice(tempArr[keymin], 5);
                    tempArr[keymax] = CalculatePercentBasedPrice(tempArr[keymax], 5);
                }
            }

            if (!check)
            {
                if (tempArr[keymin] > originalArr[keymin] || tempArr[keymax] > originalArr[keymax])
                {
                    int roundFactor = 5;
                    // Subtracting one before flooring drops a price already on a multiple of five
                    // by a notch, e.g. 125 becomes 120.
                    tempArr[keymin] = (int)(Math.Floor((float)(originalArr[keymin] - 1) / roundFactor) * roundFactor);
                    tempArr[keymax] = (int)(Math.Floor((float)(originalArr[keymax] - 1) / roundFactor) * roundFactor);
                }
            }

            // The fallback can land here, e.g. an original +100 floors to 95, which becomes -105.
            tempArr[keymin] = ((tempArr[keymin] < 100) && (tempArr[keymin] > 0)) ? -105 : tempArr[keymin];
            tempArr[keymax] = ((tempArr[keymax] < 100) && (tempArr[keymax] > 0)) ? -105 : tempArr[keymax];

            return tempArr;
        }

        /// <summary>
        /// Moves the line half a point each time the price can gain 10 cents (20 in the football
        /// case) and stay at or below -110. Example outside football: -140 at -1.5 steps to
        /// -130/-2, -120/-2.5, -110/-3, returning -3. In football the step is 20 when the floored
        /// absolute line, or of the line minus 0.5, is 3, rechecked after every move.
        /// </summary>
        public static decimal CalculatePinnacleSpreadLine(int price, decimal line, ushort sportId)
        {
            float targ = (float)line;
            byte priceadd = 10;
            if (sportId == (ushort)ELRIRIOSportId.Football && (Math.Floor(Math.Abs(targ)) == 3 || Math.Floor(Math.Abs(targ - .5)) == 3))
            {
                priceadd = 20;
            }

            while (price + priceadd <= -110)
            {
                targ = targ - .5f;
                price = price + priceadd;

                if (sportId == (ushort)ELRIRIOSportId.Football)
                {
                    if (Math.Floor(Math.Abs(targ)) == 3 || Math.Floor(Math.Abs(targ - .5)) == 3)
                    {
                        priceadd = 20;
                    }
                    else
                    {
                        priceadd = 10;
                    }
                }
            }

            return (decimal)targ;
        }

        /// <summary>
        /// Each 10-cent step raises the line by 0.5 for "over" and lowers it for "under"; another
        /// side string loops without moving it. Example: over -130 at 45.5 returns 46.5.
        /// </summary>
        public static decimal CalculatePinnacleTotalLine(int price, decimal line, string side)
        {
            float targ = (float)line;
            while (price + 10 <= -110)
            {
                switch (side)
                {
                    case "over":
                        targ += 0.5f;
                        break;
                    case "under":
                        targ -= 0.5f;
                        break;
                    default:
                        break;
                }

                price += 10;
            }

            return (decimal)targ;
        }

        /// <summary>
        /// Edits prices in place by spread band. Under 6 nothing changes. From 6 to 15, the
        /// favorite's range picks -110/-110, -115/-105 or -120/+100, or from -120 to -185 floors
        /// fav - 5 with the underdog 20 away. At 16-17 or 18-19, 2 or 1 comes off before rounding.
        /// At 20 or more the favorite rises by half the excess. Returns false under 6 and in the
        /// -120 to -185 case, though that case still edits. Example: -140/+110 gives -135/+115.
        /// </summary>
        public static bool MajorSportRule(int[] prices, int fkey, int ckey)
        {
            int diff = GetPriceDiff(prices[fkey], prices[ckey]);
            bool check = false;

            if (diff >= 6 && diff <= 15)
            {
                if (prices[fkey] >= -108)
                {
                    prices[fkey] = -110;
                    prices[ckey] = -110;
                    check = true;
                }
                else if (prices[fkey] < -108 && prices[fkey] >= -113)
                {
                    prices[fkey] = -115;
                    prices[ckey] = -105;
                    check = true;
                }
                else if (prices[fkey] < -113 && prices[fkey] >= -119)
                {
                    prices[fkey] = -120;
                    prices[ckey] = 100;
                    check = true;
                }
                else if (prices[fkey] < -119 && prices[fkey] >= -185)
                {
                    int _price = (prices[fkey] - 5);
                    prices[fkey] = ((int)Math.Floor((decimal)_price / 5) * 5);
                    prices[ckey] = CalculateDogPrice(prices[fkey], 20);
                }

            }
            else if (diff >= 16 && diff <= 17)
            {
                prices[fkey] = RoundToNearestFive(prices[fkey] - 2);
                prices[ckey] = CalculateDogPrice(prices[fkey], 20);
                check = true;
            }
            else if (diff >= 18 && diff <= 19)
            {
                prices[fkey] = RoundToNearestFive(prices[fkey] - 1);
                prices[ckey] = CalculateDogPrice(prices[fkey], 20);
                check = true;
            }
            else if (diff >= 20)
            {
                int _diff = (diff - 20) / 2;
                prices[fkey] = RoundToNearestFive(prices[fkey] + (_diff));
                prices[ckey] = CalculateDogPrice(prices[fkey], 20);
                check = true;
            }

            return check;
        }

        /// <summary>
        /// With isMajorAmericanSport true the fixed pairs become -115/-115, -120/-110 and -130/+100
        /// and the underdog sits 30 cents away. With false, it matches the other overload.
        /// </summary>
        public static bool MajorSportRule(bool isMajorAmericanSport, int[] prices, int fkey, int ckey)
        {
            int diff = GetPriceDiff(prices[fkey], prices[ckey]);
            bool check = false;

            int margin = isMajorAmericanSport ? 30 : 20;
            
            if (diff >= 6 && diff <= 15)
            {
                if (prices[fkey] >= -108)
                {
                    prices[fkey] = isMajorAmericanSport ? -115 : -110;
                    prices[ckey] = isMajorAmericanSport ? -115 : -110;
                    check = true;
                }
                else if (prices[fkey] < -108 && prices[fkey] >= -113)
                {
                    prices[fkey] = isMajorAmericanSport ? -120 : -115;
                    prices[ckey] = isMajorAmericanSport ? -110 : -105;
                    check = true;
                }
                else if (prices[fkey] < -113 && prices[fkey] >= -119)
                {
                    prices[fkey] = isMajorAmericanSport ? -130 : -120;
                    prices[ckey] = 100;
                    check = true;
                }
                else if (prices[fkey] < -119 && prices[fkey] >= -185)
                {
                    int _price = (prices[fkey] - 5);
                    prices[fkey] = ((int)Math.Floor((decimal)_price / 5) * 5);
                    prices[ckey] = CalculateDogPrice(prices[fkey], (ushort)margin);
                }
            }
            else if (diff >= 16 && diff <= 17)
            {
                prices[fkey] = RoundToNearestFive(prices[fkey] - 2);
                prices[ckey] = CalculateDogPrice(prices[fkey], (ushort)margin);
                check = true;
            }
            else if (diff >= 18 && diff <= 19)
            {
                prices[fkey] = RoundToNearestFive(prices[fkey] - 1);
                prices[ckey] = CalculateDogPrice(prices[fkey], (ushort)margin);
                check = true;
            }
            else if (diff >= 20)
            {
                int _diff = (diff - 20) / 2;
                prices[fkey] = RoundToNearestFive(prices[fkey] + (_diff));
                prices[ckey] = CalculateDogPrice(prices[fkey], (ushort)margin);
                check = true;
            }

            return check;
        }

        /// <summary>
        /// Up to 20 cents it uses fixed pairs like MajorSportRule, cutting first at -107, with
        /// wider hockey pairs. Wider spreads take 2 off the favorite, round to five and set the
        /// underdog at the next multiple of five above the spread (22 gives 25, 25 gives 30), at
        /// least 30 for hockey. Wider spreads and favorites from -120 to -185 return false, so the
        /// caller's fallback check still runs.
        /// </summary>
        public static bool OtherSportRule(ushort sportId, int[] prices, int fkey, int ckey)
        {
            bool check = false;
            int diff = GetPriceDiff(prices[fkey], prices[ckey]);

            if (diff <= 20)
            {
                if (prices[fkey] >= -107)
                {
                    prices[fkey] = sportId == (ushort)ELRIRIOSportId.Hockey ? -115 : -110;
                    prices[ckey] = sportId == (ushort)ELRIRIOSportId.Hockey ? -115 : -110;
                    check = true;
                }
                else if (prices[fkey] < -107 && prices[fkey] >= -113)
                {
                    prices[fkey] = sportId == (ushort)ELRIRIOSportId.Hockey ? -120 : -115;
                    prices[ckey] = sportId == (ushort)ELRIRIOSportId.Hockey ? -110 : -105;
                    check = true;
                }
                else if (prices[fkey] < -113 && prices[fkey] >= -119)
                {
                    prices[fkey] = sportId == (ushort)ELRIRIOSportId.Hockey ? -130 : -120;
                    prices[ckey] = 100;
                    check = true;
                }
                else if (prices[fkey] < -119 && prices[fkey] >= -185)
                {
                    int _price = (prices[fkey] - 5);
                    prices[fkey] = ((int)Math.Floor((decimal)_price / 5) * 5);

                    int margin = sportId == (ushort)ELRIRIOSportId.Hockey ? 30 : 20;
                    prices[ckey] = CalculateDogPrice(prices[fkey], (ushort)margin);
                }
            }
            else
            {
                int diffX = ((diff / 5) * 5) + 5;

                if (sportId == (ushort)ELRIRIOSportId.Hockey && diffX < 30)
                    diffX = 30;

                prices[fkey] = RoundToNearestFive(prices[fkey] - 2);
                prices[ckey] = CalculateDogPrice(prices[fkey], (ushort)diffX);
            }

            return check;
        }

        /// <summary>
        /// Same-sign positives use the plain difference, same-sign negatives the sum plus 200, and
        /// mixed signs the sum, so -100 and +100 count as adjacent. Examples: -110/-110, -120/+100
        /// and +130/+110 each give 20.
        /// </summary>
        public static int GetPriceDiff(int fav, int dog)
        {
            int result = fav + dog;
            if (fav > 0 && dog > 0)
            {
                result = fav - dog;
            }
            if (fav < 0 && dog < 0)
            {
                result = fav + dog + 200;
            }

            return Math.Abs(result);
        }

        /// <summary>
        /// Counterpart of GetPriceDiff: a favorite at or below -100 - diff gives a positive
        /// underdog (-130 with 20 gives 110). Otherwise 200 comes off to stay negative (-115 with
        /// 20 gives -105).
        /// </summary>
        public static int CalculateDogPrice(int favorite, ushort diff)
        {
            int comeback;
            if ((-100 + (-1 * diff)) >= favorite)
            {
                comeback = (-1 * diff) - favorite;
            }
            else
            {
                comeback = ((-1 * diff) - favorite) - 200;
            }
            return comeback;
        }

        /// <summary>
        /// Needs four values: the adjusted pair at 0 and 1 and the originals at 2 and 3. If either
        /// adjusted price is above its original, both revert to their originals floored after
        /// subtracting one, with results between 0 and 100 made -105.
        /// </summary>
        public static int[] PinnacleBase(params int[] arr)
        {
            int[] prices = new int[] { arr[0], arr[1] };
            int[] originalPrices = new int[] { arr[2], arr[3] };

            (int keymin, int keymax) = prices[0] == prices[1]
                ? (0, 1)
                : (Array.IndexOf(prices, prices.Min()), Array.IndexOf(prices, prices.Max()));

            if (prices[keymin] > originalPrices[keymin] || prices[keymax] > originalPrices[keymax])
            {
                float factor = 5;
                prices[keymin] = (int)(Math.Floor((originalPrices[keymin] - 1) / factor) * factor);
                prices[keymax] = (int)(Math.Floor((originalPrices[keymax] - 1) / factor) * factor);

                prices[keymin] = ((prices[keymin] < 100) && (prices[keymin] > 0)) ? -105 : prices[keymin];
                prices[keymax] = ((prices[keymax] < 100) && (prices[keymax] > 0)) ? -105 : prices[keymax];
            }
            return prices;
        }

        /// <summary>
        /// Returns a copy in which only the -130/+105 and -125/+100 pairs get the underdog raised
        /// by 5; min and max are taken over the whole array.
        /// </summary>
        public static int[] TransformPrices(params int[] prices)
        {
            int[] arrPrices = new int[prices.Length];
            Array.Copy(prices, arrPrices, prices.Length);

            (int keymin, int keymax) = prices[0] == prices[1]
                ? (0, 1)
                : (Array.IndexOf(prices, prices.Min()), Array.IndexOf(prices, prices.Max()));

            if (prices[keymin] == -130 && prices[keymax] == 105)
            {
                arrPrices[keymax] = MathAddToPrice(arrPrices[keymax], 5);
            }

            if (prices[keymin] == -125 && prices[keymax] == 100)
            {
                arrPrices[keymax] = MathAddToPrice(arrPrices[keymax], 5);
            }

            return arrPrices;
        }

        /// <summary>
        /// Percent form: 100 / (100 + p) for positive prices and |p| / (100 + |p|) otherwise, e.g.
        /// -110 gives 52.38 and +120 gives 45.45.
        /// </summary>
        public static decimal CalculateProbability(decimal price)
        {
            decimal result;
            if (price > 0)
                result = 100 / (100 + price);
            else
                result = Math.Abs(price) / (100 + Math.Abs(price));

            return result * 100;
        }

        /// <summary>
        /// Counterpart of CalculateProbability: at 50% or less the decimal odds 100 / probability
        /// give a positive price, above 50% a negative one, e.g. 52.38 gives -110 and exactly 50
        /// gives +100. A probability of zero throws DivideByZeroException.
        /// </summary>
        public static int CalculatePrice(decimal probability)
        {
            decimal operation = 100 / probability;
            decimal result = operation >= 2 ?
                (operation - decimal.One) * 100 :
                -100 / (operation - decimal.One);

            return AdjustPrice((int)Math.Round(result, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// Returns the lower price's index as the favorite and the higher's as the underdog; a tie
        /// returns 0 and 1 so the indexes differ.
        /// </summary>
        public static (int[] prices, int keymin, int keymax) GetPriceTypes(int sideA, int sideB)
        {
            int[] prices = new[] { sideA, sideB };

            (int keymin, int keymax) = prices[0] == prices[1]
                ? (0, 1)
                : (Array.IndexOf(prices, prices.Min()), Array.IndexOf(prices, prices.Max()));

            return (prices, keymin, keymax);
        }

        /// <summary>
        /// Overround in points, e.g. -110/-110 gives 4.76.
        /// </summary>
        public static decimal GetMargin(int priceA, int priceB)
        {
            return (CalculateProbability(priceA) + CalculateProbability(priceB)) - 100;
        }

        /// <summary>
        /// Five-cent steps up to 1000, ten up to 10000, fifty above; all negative prices take the
        /// first branch.
        /// </summary>
        public static int RoundPrice(int price)
        {
            return price switch
            {
                <= 1000 => RoundToNearestFive(price),
                <= 10000 => RoundToNearestTen(price),
                _ => RoundToNearestFifty(price)
            };
        }

        /// <summary>
        /// A positive underdog is mirrored below -100 (110 with 20 gives -130), and a negative one
        /// is first raised by 200 (-105 with 20 gives -115). Exactly ±100 gives -100 - diff.
        /// </summary>
        public static int CalculateFavPrice(int dog, ushort diff)
        {
            if(dog == 100 || dog == -100) return -100 - diff;

            int result = dog > 0 ? 
                -1 * (dog + diff)
                : -1 * ((dog + 200) + diff);

            return AdjustPrice(result);
        }
        
        /// <summary>
        /// Scales the favorite by favAdjustment percent of its size with truncating integer
        /// division, optionally replaces the underdog with half the new favorite's absolute value,
        /// then scales the underdog by dogAdjustment percent. Example: -200 with 10 becomes -180,
        /// halved gives 90, and AdjustPrice turns that into -110.
        /// </summary>
        public static (int fav, int dog) AdjustPrices(int favorite, int underdog, int favAdjustment, bool halvedDog, int dogAdjustment)
        {
            //1. Calcular línea base
            favorite += (Math.Abs(favorite) * favAdjustment) / 100;
            
            //2. Ajustar línea de dog
            if (halvedDog)
            {
                //a. Mínimo es línea favcase / 2
                underdog = Math.Abs(favorite / 2);
            }

            //3. Calcular ajuste para dog
            underdog += (Math.Abs(underdog) * dogAdjustment) / 100;

            return (AdjustPrice(favorite), AdjustPrice(underdog));
        }

        /// <summary>
        /// Values strictly between 0 and 100 drop by 200 and those strictly between -100 and 0 rise
        /// by 200 (95 gives -105, -97 gives 103); 0 and ±100 pass through.
        /// </summary>
        public static int AdjustPrice(int price)
        {
            int ajustado = price;

            if (ajustado > 0 && ajustado < 100)
            {
                ajustado -= 200;
            }
            if (ajustado < 0 && ajustado > -100)
            {
                ajustado += 200;
            }

            return ajustado;
        }

        #region HelpMethods
        /// <summary>
        /// Decimal Math.Round uses banker's rounding, so exact halves go to the even multiple: 105
        /// to ten is 100, 115 is 120, and 125 to fifty is 100. A result of -100 becomes 100, as for
        /// -102 rounded to five.
        /// </summary>
        private static int RoundToNearestFactor(int price, double factor)
        {
            int result = (int)factor * (int)Math.Round((decimal)price / (decimal)factor);
            if (result == -100)
            {
                result = 100;
            }
            return result;
        }
        #endregion //HelpMethods
    }
}
