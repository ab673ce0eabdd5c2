/*
 * Holds the signed-in player, its settings and the signed-in flag, and sends the browser to the
 * sign-in and sign-out pages. SetState replaces all three values together. It always raises
 * SettingsChanged, and it raises UserLogStatusChanged only when the flag flips. Login leaves the
 * app with a full page load. LogoutAsync removes the stored token before clearing the state and
 * moving to the post-logout page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Helpers;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.UserState.Services;

/// <summary>
/// The signed-in player. Sign-in happens at the sign-in service (AuthenticationSettings:Authority),
/// which sends the browser back with a token; UserManagerStateProvider turns it into the state.
/// </summary>
public class UserService(NavigationManager navigationManager, IConfiguration configuration, ISecureStorageService storageService) : IUserService
{
    public User User { get; set; } = null!;
    public UserSettings UserSettings { get; set; } = new();
    public bool IsAuthenticated { get; private set; }

    public event EventHandler<bool> UserLogStatusChanged = delegate { };
    public event EventHandler SettingsChanged = delegate { };

    /// <summary>
    /// Leaves the app for the sign-in form; the state carries the page to come back to.
    /// </summary>
    public void Login()
    {
        var returnPath = "/" + navigationManager.ToBaseRelativePath(navigationManager.Uri).Split('#')[0];
        // The authority setting is joined directly to "connect/authorize", so it must end with a
        // slash.
        var authorizeUrl = $"{configuration["AuthenticationSettings:Authority"]}connect/authorize" +
                           $"?redirect_uri={Uri.EscapeDataString(navigationManager.BaseUri)}" +
                           $"&state={Uri.EscapeDataString(returnPath)}";

        navigationManager.NavigateTo(authorizeUrl, forceLoad: true);
    }

    public async Task LogoutAsync()
    {
        await storageService.RemoveValueAsync(Constants.ACCESS_TOKEN_STORAGEKEY);
        // The token is removed first, so nothing reads it after the state turns false. Setting
        // false notifies listeners only if the player was signed in.
        SetState(new AuthState { IsAuthenticated = false });
        navigationManager.NavigateTo("/post-logout");
    }

    public string GetFullName()
    {
        var fullName = $"{User?.Name} {User?.LastName}".Trim();
        // Falls back to the username when first and last names are both empty, and gives "" when
        // there is no user at all.
        return fullName.Length != 0 ? fullName : User?.Username ?? "";
    }

    public void SetState(AuthState authenticationState)
    {
        // This is compared before the assignments below overwrite IsAuthenticated.
        var statusChanged = IsAuthenticated != authenticationState.IsAuthenticated;

        // A signed-out state may carry no user, so User can become null here despite its
        // declaration.
        User = authenticationState.LoggedUser!;
        UserSettings = authenticationState.UserSettings;
        IsAuthenticated = authenticationState.IsAuthenticated;

        SettingsChanged.Invoke(this, EventArgs.Empty);
        if (statusChanged)
            UserLogStatusChanged.Invoke(this, IsAuthenticated);
    }
}
