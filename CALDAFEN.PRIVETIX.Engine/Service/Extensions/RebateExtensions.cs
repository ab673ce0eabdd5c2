/*
 * Looks up the rebate discount for a game type id.
 */
using System.Linq;
using CALDAFEN.PRIVETIX.Engine.Messages.Models;

namespace CALDAFEN.PRIVETIX.Engine.Service.Extensions;
public static class RebateExtensions
{
    /// <summary>
    /// Returns the Value of the first discount in order whose ids contain gameTypeId, or 0 if none
    /// does; with {ids 1,2 → 10} before {id 2 → 20}, id 2 gives 10.
    /// </summary>
    public static int GetDiscount(this Rebate rebate, int gameTypeId)
    {
        Discount? discount = rebate.Discounts.FirstOrDefault(d => d.GameTypesId.Contains(gameTypeId));

        if (discount is not null)
        {
            return discount.Value;
        }

        return 0;
    }
}
