/*
 * Turns the user service's signed-in flag and user into a ClaimsPrincipal for Blazor
 * authorization, and announces a fresh state each time the service reports a change of sign-in
 * status. The constructor subscribes to that event and Dispose unsubscribes.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.UserState.Services;

/// <summary>
/// AuthorizeView's view of the user service.
/// </summary>
public class UserAuthenticationStateProvider : AuthenticationStateProvider, IDisposable
{
    private readonly IUserService _userService;

    public UserAuthenticationStateProvider(IUserService userService)
    {
        _userService = userService;
        _userService.UserLogStatusChanged += UserService_UserLogStatusChanged;
    }

    public override Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        // The "Bearer" authentication type is what makes the identity count as authenticated,
        // while the parameterless identity has none and counts as signed out. This relies on User
        // being set whenever IsAuthenticated is true.
        var identity = _userService.IsAuthenticated
            ? new ClaimsIdentity(
            [
                new Claim(ClaimTypes.NameIdentifier, _userService.User.Id.ToString()),
                new Claim(ClaimTypes.Name, _userService.User.Username ?? "")
            ], "Bearer")
            : new ClaimsIdentity();

        return Task.FromResult(new AuthenticationState(new ClaimsPrincipal(identity)));
    }

    /// <summary>
    /// The state is rebuilt from the service at the moment the flag flips, so it carries the user
    /// SetState has just stored.
    /// </summary>
    private void UserService_UserLogStatusChanged(object? sender, bool e) =>
        NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());

    public void Dispose() => _userService.UserLogStatusChanged -= UserService_UserLogStatusChanged;
}
