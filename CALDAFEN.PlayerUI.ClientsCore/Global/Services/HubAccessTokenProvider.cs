using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Global.Services;
/// <summary>
/// Implementation of service managing access tokens from the SignalR hubs.
/// </summary>
/// <param name="tokenService">Service providing access tokens.</param>
public class HubAccessTokenProvider(ITokenService tokenService) : IHubAccessTokenProvider {
    /// <summary>
    /// Takes no part in token caching or refreshing; each call goes to the token service.
    /// </summary>
    private readonly ITokenService _tokenService = tokenService;

    /// <summary>
    /// Takes the access token for the currently logged in user.
    /// </summary>
    /// <returns>A <see cref="string"/> instance being the access token.</returns>
    public Task<string?> GetAccessTokenAsync() {
        return _tokenService.GetAccessTokenAsync();
    }
}
