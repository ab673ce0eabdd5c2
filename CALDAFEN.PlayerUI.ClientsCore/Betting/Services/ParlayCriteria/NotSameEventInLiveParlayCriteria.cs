/*
 * Rejects two odds that are both live on the same event with LIVE_SAME_EVENT; a pair where either
 * odd is not known to be live passes.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services.ParlayCriteria;

public class NotSameEventInLiveParlayCriteria : IParlayCriteria
{
    /// <summary>
    /// If both events are missing, both ids are null and compare equal, so such live odds are
    /// blocked.
    /// </summary>
    public ValueResult<bool, string> CanParlay(Odd odd1, Odd odd2) =>
        odd1.Market?.Fixture?.IsLive == true &&
        odd2.Market?.Fixture?.IsLive == true &&
        odd1.Market.Fixture.Event?.Id == odd2.Market.Fixture.Event?.Id
            ? new ValueResult<bool, string>
            {
                Value = false,
                Errors = ["LIVE_SAME_EVENT"]
            }
            : true;
}
