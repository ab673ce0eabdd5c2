/*
 * Blocks a parlay when either odd is not known to be pregame and the player's live profile has
 * EnableLive set to false; every other pair passes.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services.ParlayCriteria;

public class NotParlayLiveIfDisabledParlayCriteria(IUserService userService, IWagerTypesStore wagerTypesStore)
    : IParlayCriteria
{
    private readonly IWagerTypesStore _wagerTypesStore = wagerTypesStore;

    /// <summary>
    /// A null IsLive anywhere leads to the profile check; a null profile passes, and the bare true
    /// becomes a passing result.
    /// </summary>
    public ValueResult<bool, string> CanParlay(Odd odd1, Odd odd2) =>
        odd1.Market?.Fixture?.Event?.IsLive == false && odd2.Market?.Fixture?.Event?.IsLive == false
            ? true
            : _wagerTypesStore.PlayerLiveProfile?.EnableLive == false
                ? new ValueResult<bool, string>
                {
                    Value = false,
                    Errors = ["LIVE_PARLAY_DISABLED"]
                }
                : true;
}
