/*
 * Checks how the named clients react to a refused bearer token: one renewal through ITokenService,
 * a retry with the new token, and a logout request when the renewed token is refused too.
 * TestTokenService counts the refreshes and logout requests.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;

namespace CALDAFEN.PlayerUI.Tests.ClientsCore;

/// <summary>
/// The bearer handler on the named clients: a refused token is renewed once, then the session is
/// given up.
/// </summary>
public class CheckTokenHandlerTests
{
    [Fact]
    public async Task Refused_token_is_renewed_and_the_call_goes_through()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        var token = host.Tokens.AccessToken;
        // Appending a character makes the stored token one the backend refuses, while the
        // Refresher hands back the original.
        host.Tokens.AccessToken = token + "x";
        host.Tokens.Refresher = () => Task.FromResult<string?>(token);

        var balance = await host.Get<IPlayerBalanceService>().GetBalanceAsync(1001, bypassCache: true);

        Assert.NotNull(balance);
        Assert.Equal((1, 0), (host.Tokens.RefreshCount, host.Tokens.LogoutRequests));
    }

    [Fact]
    public async Task Token_refused_again_after_renewal_asks_for_logout()
    {
        await using var host = await ClientsCoreHost.StartAsync();
        await host.SignInAsync("player1", "pass1");
        host.Tokens.AccessToken += "x";
        // The renewed token is altered as well, so the retry is refused and the session is given
        // up: a null balance, one refresh and one logout.
        host.Tokens.Refresher = () => Task.FromResult<string?>(host.Tokens.AccessToken + "y");

        var balance = await host.Get<IPlayerBalanceService>().GetBalanceAsync(1001, bypassCache: true);

        Assert.Null(balance);
        Assert.Equal((1, 1), (host.Tokens.RefreshCount, host.Tokens.LogoutRequests));
    }
}
