/*
 * Holds the sign-in flag, the signed-in user and that user's settings.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models;

public class AuthState
{
    public bool IsAuthenticated{ get; set; }
    public User? LoggedUser{ get; set; }
    public UserSettings UserSettings { get; set; } = new();
}
