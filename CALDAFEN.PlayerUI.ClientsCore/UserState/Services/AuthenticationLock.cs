using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.UserState.Services;

/// <summary>
/// Held while the signed-in state is being worked out, so pages wait for the player's prices.
/// </summary>
public class AuthenticationLock : IAuthenticationLock
{
    public bool IsLocked { get; private set; }

    public event EventHandler Locked = delegate { };
    public event EventHandler Unlocked = delegate { };

    public void Lock()
    {
        IsLocked = true;
        Locked.Invoke(this, EventArgs.Empty);
    }

    public void Unlock()
    {
        IsLocked = false;
        Unlocked.Invoke(this, EventArgs.Empty);
    }
}
