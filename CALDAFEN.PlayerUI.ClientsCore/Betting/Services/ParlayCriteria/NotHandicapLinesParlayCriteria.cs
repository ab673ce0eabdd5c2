/*
 * Fails a pair of odds when either carries a quarter-point line, adding the NotHandicapLinesParlay
 * key.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services.ParlayCriteria;

public class NotHandicapLinesParlayCriteria : IParlayCriteria
{
    /// <summary>
    /// Quarter lines give an odd count of quarters: 1.25 gives 5 (handicap) and 1.5 gives 6, while
    /// a null odd or line is not a handicap.
    /// </summary>
    public static bool IsHandicap(Odd? odd) => odd?.Line is { } and var line && (Math.Abs(line) / 0.25m) % 2 == 1;

    public ValueResult<bool, string> CanParlay(Odd odd1, Odd odd2)
    {
        var result = new ValueResult<bool, string> { Value = !IsHandicap(odd1) && !IsHandicap(odd2) };

        if (!result)
        {
            result.Errors.Add("NotHandicapLinesParlay");
        }

        return result;
    }
}
