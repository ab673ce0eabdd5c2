/*
 * A service that saves itself to secure storage and restores itself from it, given the storage and
 * user services, with an event for each.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;

public interface IStored
{
    event EventHandler SavedToStorage;
    event EventHandler RestoredFromStorage;
    Task RestoreFromStorageAsync(ISecureStorageService secureStorageService, IUserService userService);
    Task SaveToStorageAsync(ISecureStorageService secureStorageService, IUserService userService);
}
