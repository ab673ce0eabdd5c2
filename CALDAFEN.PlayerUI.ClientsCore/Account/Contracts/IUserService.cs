/*
 * Contract for the current user: user and settings objects, authentication state set through
 * SetState, login and logout, and events for changes in login status or settings.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
public interface IUserService
{
    User User { get; set; }
    UserSettings UserSettings { get; set; }
    bool IsAuthenticated { get; }

    void Login();
    Task LogoutAsync();
    string GetFullName();
    void SetState(AuthState authenticationState);

    event EventHandler<bool> UserLogStatusChanged;
    event EventHandler SettingsChanged;
}
