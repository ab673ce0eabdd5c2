using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;

namespace CALDAFEN.PlayerUI.Tests.ClientsCore;

/// <summary>
/// The web client's token service, played by the test: the token, its renewal and the logout
/// requests are set and counted here.
/// </summary>
public sealed class TestTokenService : ITokenService
{
    public string? AccessToken { get; set; }
    public int RefreshCount { get; private set; }
    public int LogoutRequests { get; private set; }
    public Func<Task<string?>>? Refresher { get; set; }

    public Task<string?> GetAccessTokenAsync(CancellationToken cancellationToken = default) => Task.FromResult(AccessToken);

    public async Task<bool> RefreshTokenAsync(CancellationToken cancellationToken)
    {
        RefreshCount++;
        if (Refresher is null) return false;
        AccessToken = await Refresher();
        return AccessToken is not null;
    }

    public void RequestInvalidSessionLogout() => LogoutRequests++;
}
