/*
 * Fails a pair of odds unless both fixtures share the same live state, adding
 * CannotParlayLiveWithPregame otherwise.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services.ParlayCriteria;

public class NotLiveWithPregameParlayCriteria : IParlayCriteria
{
    public ValueResult<bool, string> CanParlay(Odd odd1, Odd odd2)
    {
        // This is a nullable comparison: two missing fixtures count as equal, but a missing
        // fixture never equals a live or pregame one.
        var result = new ValueResult<bool, string>
        {
            Value = odd1.Market?.Fixture?.IsLive
                    ==
                    odd2.Market?.Fixture?.IsLive
        };

        if (!result)
        {
            result.Errors.Add("CannotParlayLiveWithPregame");
        }

        return result;
    }
}
