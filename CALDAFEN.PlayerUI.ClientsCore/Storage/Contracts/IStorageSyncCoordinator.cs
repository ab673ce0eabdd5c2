/*
 * Collects restore and save requests from IStored services and runs the pending ones through
 * RestorePendingAsync and SavePendingAsync. It reports request counts and raises events when
 * requests arrive and when a restore starts or succeeds.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;

public interface IStorageSyncCoordinator
{
    bool Restoring { get; set; }
    event EventHandler RestoreRequested;
    event EventHandler SaveRequested;
    event EventHandler RestoreStarted;
    event EventHandler RestoreSucceeded;
    void RequestRestore(IStored storedService, bool onAuthentication = false);
    void RequestSave(IStored storedService);
    Task RestorePendingAsync();
    Task SavePendingAsync();
    int RestoreRequestsCount();
    bool AnyRestoreRequest();
    int SaveRequestsCount();
    bool AnySaveRequest();
}
