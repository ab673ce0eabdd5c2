using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Helpers;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.UserState.Services;

/// <summary>
/// The token of the sign-in redirect, kept in storage by UserManagerStateProvider.
/// </summary>
public class TokenService(ISecureStorageService storageService, IUserService userService) : ITokenService
{
    public async Task<string?> GetAccessTokenAsync(CancellationToken cancellationToken = default) =>
        await storageService.GetValueAsync<string>(Constants.ACCESS_TOKEN_STORAGEKEY);

    /// <summary>
    /// The browser sign-in hands out no refresh token, so the stored token (which another tab may
    /// have renewed) is tried again while it has not expired; otherwise the session is over.
    /// </summary>
    public async Task<bool> RefreshTokenAsync(CancellationToken cancellationToken)
    {
        var claims = TokenClaims.Read(await GetAccessTokenAsync(cancellationToken));
        if (claims is { IsExpired: false })
            return true;

        RequestInvalidSessionLogout();
        return false;
    }

    public void RequestInvalidSessionLogout() => _ = LogoutTimedOutSessionAsync();

    private async Task LogoutTimedOutSessionAsync()
    {
        await storageService.SetValueAsync(Constants.SESSION_TIMEOUT_STORAGEKEY, true);
        await userService.LogoutAsync();
    }
}
