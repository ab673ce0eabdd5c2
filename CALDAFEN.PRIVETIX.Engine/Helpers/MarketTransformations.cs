/*
 * Applies configurable price and visibility rules to a market's odds and invokes them by name. The
 * static constructor reflects over the class's public static methods and stores a compiled caller
 * for each one. CallMethod takes a method name and loosely typed values, converts each value to
 * the declared parameter type, and invokes the stored caller. Each transformation mutates the
 * Market inside the supplied model: it changes prices, replaces the Odds list with a filtered
 * copy, or sets an exclusion flag.
 */
namespace CALDAFEN.PRIVETIX.Engine.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using CALDAFEN.PRIVETIX.Engine.Messages.Models;
    using CALDAFEN.PRIVETIX.Engine.Messages.Enums;
    using CALDAFEN.PRIVETIX.Engine.Messages.Components;

    public static partial class MarketTransformations
    {
        /// <summary>
        /// Filled once by the static constructor and only read afterwards; CallMethod looks methods
        /// up here.
        /// </summary>
        private static readonly List<Method> _staticMethods = new List<Method>();

        /// <summary>
        /// Maps a market type to the letter that an applyTo argument in HideOddsbyGameTypeId must
        /// contain. All three totals markets share 'T'. Any type not listed never matches a
        /// non-empty applyTo.
        /// </summary>
        private static readonly Dictionary<MarketType, char> marketTypeMapping = new Dictionary<MarketType, char>
        {
            { MarketType.Moneyline, 'M' },
            { MarketType.Spread, 'S' },
            { MarketType.OverUnder, 'T' },
            { MarketType.HomeTeamTotal, 'T' },
            { MarketType.AwayTeamTotal, 'T' }
        };

        static MarketTransformations()
        {
            // CallMethod is public and static, so it is registered here too.
            foreach (var item in typeof(MarketTransformations).GetMethods(BindingFlags.Static | BindingFlags.Public))
            {
                var parameters = item.GetParameters().OrderBy(m => m.Position).Select(m => m.ParameterType).ToArray();
                _staticMethods.Add(new Method
                {
                    Name = item.Name,
                    Parameters = parameters,
                    Caller = MarketTransformations.GetCaller(item).Compile()
                });
            }
        }

        /// <summary>
        /// Finds the method with Single, ignoring case, so it throws if the name is missing or
        /// shared by overloads. Example for MoneyLineHideByIdSport with [model, "150", "NBA",
        /// "NFL"]: model is passed unchanged, "150" becomes int 150, and "NBA","NFL" are packed
        /// into the object[] parameter.
        /// </summary>
        public static void CallMethod(string name, List<object> parameters)
        {
            var method = _staticMethods.Single(m => m.Name.ToUpper() == name.ToUpper());
            var @params = new List<object>();

            for (int i = 0; i < method.Parameters.Length; i++)
            {
                try
                {
                    // Values that are not IConvertible, such as the model, are passed through
                    // without conversion.
                    if (parameters[i] is IConvertible)
                    {
                        // An array-typed parameter absorbs every value from index i onward and
                        // ends the loop, which is how params arrays are filled.
                        if (method.Parameters[i].BaseType == typeof(Array))
                        {
                            var array = parameters.Where((source, index) => index > (i - 1));

                            if (array.Any())
                            {
                                parameters[i] = array.ToArray();
                                @params.Add(parameters[i]);
                                break;
                            }
                        }

                        // InvariantCulture makes numeric text parse the same on every machine.
                        @params.Add(Convert.ChangeType(parameters[i], method.Parameters[i], CultureInfo.InvariantCulture));
                        continue;
                    }

                    @params.Add(parameters[i]);
                }
                catch (Exception)
                {
                    // Reaching past the end of parameters also lands here, because the method
                    // declares more parameters than were supplied.
                    Console.WriteLine($"Not possible to convert a param. Method={name}, ParameterIndex={i} ParameterType={method.Parameters[i]}");
                    throw;
                }
            }

            method.Caller?.DynamicInvoke(@params.ToArray());
        }

        /// <summary>
        /// Builds a lambda whose parameters mirror the method's in position order, so the compiled
        /// delegate takes the converted arguments in the same order.
        /// </summary>
        private static LambdaExpression GetCaller(MethodInfo methodInfo)
        {
            var parameterExpressions = methodInfo.GetParameters().OrderBy(m => m.Position)
                .Select(m => Expression.Parameter(m.ParameterType)).ToArray();

            return Expression.Lambda(
                Expression.Call(
                    methodInfo,
                    parameterExpressions),
                parameterExpressions);
        }

        #region Rebate
        public static void Rebates(
            MarketTransformationModel model,
            string idSport,
            int value,
            int pRange,
            int nRange,
            string gameTypeIds)
        {
            // The game type ids arrive as one comma-separated string, for example "1, 2" becomes
            // ["1","2"].
            var arrgameTypeId = gameTypeIds.Split(",").Select(x => x.Trim()).ToArray();

            // Only odds whose price lies inclusively between nRange and pRange and whose sport
            // equals idSport are adjusted.
            model.Market.Odds.Where(o => o.Price != null && o.DGtId != null && o.DSpId != null
                && arrgameTypeId.Contains(o.DGtId.ToString())
                && o.Price >= nRange && o.Price <= pRange && o.DSpId == idSport)
                .ToList().ForEach(o => { o.Price = ApplyRebate(o.Price.Value, value); });
        }

        private static int ApplyRebate(int oddPrice, int value)
        {
            // Prices between -99 and 99 are invalid in American odds, so a result in that band is
            // carried across the gap to the other side. For example, -110 with value 20 gives -90,
            // which becomes 110; 105 with value -10 gives 95, which becomes -105.
            var oddTransformed = oddPrice + value;

            if (oddTransformed > -100 && oddTransformed < 100)
            {
                oddTransformed = oddPrice < 0 ? oddTransformed + 200 : oddTransformed - 200;
            }

            return oddTransformed;
        }
        #endregion

        #region HideLeague
        public static void HideLeague(MarketTransformationModel model, int hours)
        {
            // Uses the cutoff when it is set and the fixture date otherwise; if neither is set,
            // the flag is left untouched.
            var dt = model.Market.Cutoff ?? model.Market.Fixture.Date;
            if (!dt.HasValue) return;

            var span = dt.Value - DateTime.UtcNow;
            // Minutes are truncated before comparing. With hours 2, a start 130 minutes away is
            // excluded, 119 is not, and past events never are.
            model.Market.ExcludebyHideLeague = ((int)span.TotalMinutes) >= (hours * 60);

        }
        #endregion

        #region Money Line
        public static void MoneyLineMaxHide(MarketTransformationModel model, int value)
        {
            // Multi-way markets drop only the offending odds, and Except also merges equal
            // entries.
            if (model.Market.MarketType == MarketType.MultiWayHeadToHead)
            {
                model.Market.Odds = model.Market.Odds
                                           .Except(model.Market.Odds
                                            .Where(o => o.Price.HasValue && Math.Abs(o.Price.Value) > value)).ToList();
                return;
            }

            // For two-way markets, one over-limit price removes every odd sharing its Index, so
            // the whole line disappears.
            model.Market.Odds = model.Market.Odds
                .Where(x => !model.Market.Odds.Any(o => o.Price.HasValue && o.Index == x.Index && Math.Abs(o.Price.Value) > value)).ToList();
        }
        /// <summary>
        /// Same as MoneyLineMaxHide, but an odd counts only when its sport id is in SportIds.
        /// </summary>
        public static void MoneyLineHideByIdSport(MarketTransformationModel model, int value, params object[] SportIds)
        {
            if (model.Market.MarketType == MarketType.MultiWayHeadToHead)
            {
                model.Market.Odds = model.Market.Odds
                                            .Except(model.Market.Odds
                                            .Where(o => o.Price.HasValue && Math.Abs(o.Price.Value) > value && SportIds.Contains(o.DSpId))).ToList();
                return;
            }

            model.Market.Odds = model.Market.Odds
               .Where(x => !model.Market.Odds.Any(o => o.Price.HasValue && o.Index == x.Index && Math.Abs(o.Price.Value) > value && SportIds.Contains(o.DSpId))).ToList();
        }


        public static void MoneyLineTruncate(MarketTransformationModel model, int value)
        {
            // Caps the absolute price at value while keeping the sign. For PROP only positive
            // prices are capped: with value 500, -700 becomes -500 for other sports but stays -700
            // for PROP, and 700 becomes 500 for both.
            model.Market.Odds.Where(o => o.Price.HasValue && ((Math.Abs(o.Price.Value) > value && o.DSpId != "PROP") || (o.Price.Value > value && o.DSpId == "PROP")))
                .ToList().ForEach(o => { o.Price = (o.Price < 0 ? -value : value); });
        }

        /// <summary>
        /// MoneyLineTruncate restricted to odds whose sport id is in SportIds.
        /// </summary>
        public static void MoneyLineTruncateByIdSport(MarketTransformationModel model, int value, params object[] SportIds)
        {
            model.Market.Odds.Where(o => o.Price.HasValue && ((Math.Abs(o.Price.Value) > value && o.DSpId != "PROP") || (o.Price.Value > value && o.DSpId == "PROP"))
                                        && SportIds.Contains(o.DSpId))
                .ToList().ForEach(o => { o.Price = (o.Price < 0 ? -value : value); });
        }

        #endregion

        public static void HideOddsbyGameTypeId(MarketTransformationModel model, params object[] actionArgs)
        {

            // Each argument must be a string such as "1-2, NBA, MS": game types split on '-', then
            // the sport, then an optional applyTo list of market letters.
            foreach (string gt in actionArgs.Select(v => (string)v))
            {
                var val = gt.Split(",").Select(x => x.Trim()).ToArray();

                var gtArray = val[0].Split("-").Select(x => x.Trim()).ToArray();
                string sportId = val[1].Trim();
                string applyTo = val.Length > 2 ? val[2] : "";

                // An empty applyTo hides odds on any market. Otherwise the market's mapped letter
                // must appear in it, so "MS" covers moneyline and spread but not totals.
                if (applyTo == "" || (marketTypeMapping.TryGetValue(model.Market.MarketType, out var predicate) && applyTo.Contains(predicate)))
                {

                    model.Market.Odds = model.Market.Odds.Except(model.Market.Odds.Where(o => gtArray.Contains(Convert.ToString(o.DGtId)) && o.DSpId == sportId)).ToList();
                }
            }

        }

        public static void HideOddsbyContestantId(MarketTransformationModel model, params object[] contestantIds)
        {

            // Contains compares objects, so an id matches only when supplied as a string equal to
            // the id's text form.
            model.Market.Odds = model.Market.Odds.Except(model.Market.Odds.Where(o => o.ContestantId.HasValue && contestantIds.Contains(o.ContestantId.ToString()))).ToList();

        }

        public static void HideOddsbyOddIndex(MarketTransformationModel model, params object[] oddIndexes)
        {

            // Like contestant ids, indexes match only when supplied as strings equal to
            // Index.ToString().
            model.Market.Odds = model.Market.Odds.Where(o => !oddIndexes.Contains(o.Index.ToString())).ToList();
        }

    }
}
