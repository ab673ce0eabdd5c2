/*
 * A lock with an IsLocked flag, Lock and Unlock calls, and an event for each transition.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;

public interface IAuthenticationLock
{
    bool IsLocked { get; }
    void Lock();
    void Unlock();
    event EventHandler Locked;
    event EventHandler Unlocked;
}
