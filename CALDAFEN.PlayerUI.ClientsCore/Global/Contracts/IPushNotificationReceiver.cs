/*
 * A connection that receives notifications of type TNotificationModel. Callers connect, join or
 * leave groups named by a scope and an object identifier, and disconnect, with events for each
 * arriving notification and for a closed hub connection. Disposal is asynchronous.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;

public interface IPushNotificationReceiver<TNotificationModel> : IAsyncDisposable
{
    Task<bool> ConnectAsync(CancellationToken cancellationToken);
    Task<bool> SubscribeToGroupAsync(NotificationGroupScope groupScope, object groupIdentifier, bool unsubscribeFromOthers = false, CancellationToken cancellationToken = default);
    Task<bool> UnsubscribeFromGroupAsync(NotificationGroupScope groupScope, object groupIdentifier, CancellationToken cancellationToken = default);
    Task UnsubscribeFromAllAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// Unlike the other calls, this one has no default token, so callers must pass one.
    /// </summary>
    Task UnsubscribeAllFromScope(NotificationGroupScope groupScope, CancellationToken cancellationToken);
    Task DisconnectAsync(CancellationToken cancellationToken = default);

    bool IsConnected { get; }

    event EventHandler<TNotificationModel>? PushNotificationArrived;
    event EventHandler HubConnectionClosed;
}
