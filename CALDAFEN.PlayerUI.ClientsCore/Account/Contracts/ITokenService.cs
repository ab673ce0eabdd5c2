namespace CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;

/// <summary>
/// Access token of the signed-in player, used by the hubs and by <c>CheckTokenHandler</c>.
/// </summary>
public interface ITokenService
{
    Task<string?> GetAccessTokenAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Renews the access token; true when a new token is available.
    /// </summary>
    Task<bool> RefreshTokenAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Asks for a logout because the server rejects even a renewed token.
    /// </summary>
    void RequestInvalidSessionLogout();
}
