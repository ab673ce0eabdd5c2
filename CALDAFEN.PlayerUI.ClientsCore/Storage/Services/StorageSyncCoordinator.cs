/*
 * Queues save and restore work for IStored services and runs it in batches against the secure
 * storage service. RequestSave and RequestRestore add a service once and raise SaveRequested or
 * RestoreRequested, so a listener can call SavePendingAsync or RestorePendingAsync. Restore
 * requests flagged OnAuthentication stay queued until the user service reports an authenticated
 * user. A login raises RestoreRequested again so those requests can run. The Restoring flag makes
 * a second RestorePendingAsync call return at once while a pass is still awaiting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Storage.Services
{
    /// <inheritdoc/>
    public class StorageSyncCoordinator : IStorageSyncCoordinator
    {
        private readonly ISecureStorageService _secureStorage;
        private readonly IUserService _userService;
        /// <summary>
        /// Pairs a service with whether its restore needs an authenticated user.
        /// </summary>
        private record RestoreRequest(IStored Stored, bool OnAuthentication);

        /// <summary>
        /// Each service appears in the save queue at most once, checked with Contains before
        /// enqueueing.
        /// </summary>
        private readonly Queue<IStored> _pendingToSave = new();
        private readonly Queue<RestoreRequest> _pendingToRestore = new();
        public bool Restoring { get; set; }

        #region Events

        /// <summary>
        /// Each event starts with an empty delegate, so it is never null even with no subscribers.
        /// </summary>
        public event EventHandler SaveRequested = delegate { };
        public event EventHandler RestoreRequested = delegate { };
        public event EventHandler RestoreStarted = delegate { };
        public event EventHandler RestoreSucceeded = delegate { };

        #endregion

        public StorageSyncCoordinator(ISecureStorageService secureStorage, IUserService userService)
        {
            _secureStorage = secureStorage;
            _userService = userService;

            _userService.UserLogStatusChanged += UserService_UserLogStatusChanged;
        }

        private void UserService_UserLogStatusChanged(object? sender, bool e)
        {
            // Only a login (true) raises the event; a logout raises nothing.
            if (e)
                RestoreRequested?.Invoke(this, EventArgs.Empty);
        }
        /// <inheritdoc/>
        public void RequestRestore(IStored storedService, bool onAuthentication = false)
        {
            if (storedService is null) return;

            // The duplicate key is service plus flag, so one service can be queued once with false
            // and once with true.
            var anyPending = _pendingToRestore.Any(restore => restore.Stored == storedService && restore.OnAuthentication == onAuthentication);

            if (!anyPending)
            {
                var restoreRequest = new RestoreRequest(storedService, onAuthentication);

                _pendingToRestore.Enqueue(restoreRequest);

                // Raised only when something new was queued; duplicate requests are silent.
                RestoreRequested?.Invoke(this, EventArgs.Empty);
            }
        }
        /// <inheritdoc/>
        public void RequestSave(IStored storedService)
        {
            if (storedService is null) return;

            if (!_pendingToSave.Contains(storedService))
            {
                _pendingToSave.Enqueue(storedService);

                SaveRequested?.Invoke(this, EventArgs.Empty);
            }
        }
        /// <inheritdoc/>
        public async Task SavePendingAsync()
        {
            if (_pendingToSave.Count == 0)
            {
                return;
            }

            // The service is dequeued before its save is awaited. If it requests another save
            // meanwhile, it is enqueued again and handled in this same loop, because Count is
            // checked after each save.
            do
            {
                var service = _pendingToSave.Dequeue();

                await service.SaveToStorageAsync(_secureStorage, _userService);

            } while (_pendingToSave.Count > 0);
        }
        /// <inheritdoc/>
        public async Task RestorePendingAsync()
        {
            if (Restoring)
                return;

            // Example: signed out with two requests, both OnAuthentication, returns here without
            // raising RestoreStarted and leaves the queue as it was. If either request is false,
            // the pass runs.
            if (_pendingToRestore.Count == 0 || (!_userService.IsAuthenticated && _pendingToRestore.All(pending => pending.OnAuthentication)))
            {
                return;
            }

            // Set before the first await, so a call that arrives while this pass waits sees it.
            Restoring = true;

            RestoreStarted?.Invoke(this, EventArgs.Empty);

            // Auth-only requests that cannot run yet are set aside and put back afterwards, so the
            // loop does not keep dequeuing them.
            var requeue = new List<RestoreRequest>();

            try
            {
                do
                {
                    var request = _pendingToRestore.Dequeue();

                    // Reduces to: run if the request doesn't need authentication or the user is
                    // authenticated.
                    if (!request.OnAuthentication || (request.OnAuthentication && _userService.IsAuthenticated))
                        await request.Stored.RestoreFromStorageAsync(_secureStorage, _userService);
                    else 
                        requeue.Add(request);
                } while (_pendingToRestore.Count > 0);
            }
            finally
            {
                // Deferred requests go back to the queue in their original relative order.
                foreach (var request in requeue)
                {
                    _pendingToRestore.Enqueue(request);
                }

                // Also reached when a restore throws, so later runs are not blocked; the exception
                // still reaches the caller and RestoreSucceeded is not raised.
                Restoring = false;
            }

            // Reached only when the whole pass completes without an exception.
            RestoreSucceeded?.Invoke(this, EventArgs.Empty);
        }
        public bool AnyRestoreRequest()
        {
            // Uses the same rule as RestorePendingAsync. Example: signed out with one auth-only
            // request, this returns false while RestoreRequestsCount returns 1.
            return _userService.IsAuthenticated ? _pendingToRestore.Count > 0 : _pendingToRestore.Any(pending => !pending.OnAuthentication);
        }
        /// <inheritdoc/>
        public bool AnySaveRequest()
        {
            return _pendingToSave.Count > 0;
        }

        public int RestoreRequestsCount()
        {
            // Counts deferred auth-only requests too, whether or not the user is signed in.
            return _pendingToRestore.Count;
        }
        public int SaveRequestsCount()
        {
            return _pendingToSave.Count;
        }
    }
}
