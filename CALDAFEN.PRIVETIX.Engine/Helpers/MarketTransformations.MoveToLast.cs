/*
 * Reorders a list of odds in place so odds on the chosen sides move to the back, with both groups
 * keeping their original relative order.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using CALDAFEN.PRIVETIX.Engine.Messages.Components;
using CALDAFEN.PRIVETIX.Engine.Messages.Enums;

namespace CALDAFEN.PRIVETIX.Engine.Helpers
{
    public static partial class MarketTransformations
    {
        /// <summary>
        /// Away and Over odds go last.
        /// </summary>
        public static void MoveToLast1X2Odds(List<Odd> odds) =>
            MoveToLastOdds(odds, x => x.Side == OddSide.Away || x.Side == OddSide.Over);

        public static void MoveToLast1X2(List<Odd> odds) =>
            MoveToLastOdds(odds, x => x.Side == OddSide.Home || x.Side == OddSide.Under);

        private static void MoveToLastOdds(List<Odd> odds, Func<Odd, bool> predicate)
        {
            // Matches are copied out before removal so they can be appended in their original
            // order.
            var last = odds.Where(predicate).ToList();
            odds.RemoveAll(o => predicate(o));
            odds.AddRange(last);
        }
    }
}
