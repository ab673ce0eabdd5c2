/*
 * Hub that carries arrays of WagerStateNotify, built from a WagerHubConfiguration and an access
 * token provider that it passes straight to HubBase.
 */
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Services;

public class WagerHub : HubBase<WagerStateNotify[], WagerHubConfiguration>
{
    public WagerHub(WagerHubConfiguration configuration, IHubAccessTokenProvider hubAccessTokenProvider) : base(configuration, hubAccessTokenProvider)
    { }
}
