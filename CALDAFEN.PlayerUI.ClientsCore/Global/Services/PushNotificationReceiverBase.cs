/*
 * Keeps a live notification hub connection, turns each incoming base notification into the public
 * model, and raises it as an event. It also tracks group subscriptions per scope so they can be
 * replayed on reconnect. ConnectAsync reuses a live hub or replaces a dead one, starts it with
 * retries, and then re-sends every remembered subscription. Subscribe and unsubscribe calls invoke
 * named hub actions and then update the shared _currentSubscriptions map. They store a new list
 * rather than mutating the old one, so a list already read elsewhere is never changed underneath
 * its reader.
 */
using System.Collections.Concurrent;
using System.Net.WebSockets;
using AutoMapper;
using Microsoft.Extensions.Logging;
using Polly;
using Polly.Contrib.WaitAndRetry;
using Polly.Retry;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Global.Services;

public abstract class PushNotificationReceiverBase<TNotificationModel, TBaseNotificationModel> : IPushNotificationReceiver<TNotificationModel>, IAsyncDisposable
{
    private readonly IHubFactory<TBaseNotificationModel> _hubFactory;
    /// <summary>
    /// Per scope, the identifiers the hub has confirmed; an identifier is added only after its
    /// subscribe call succeeds, so a failed join is never replayed.
    /// </summary>
    private readonly ConcurrentDictionary<NotificationGroupScope, List<object>> _currentSubscriptions;

    /// <summary>
    /// Hub method names used to join a group; the unsubscribe map has the same four scopes, and a
    /// scope missing from both throws KeyNotFoundException, which the callers' catch blocks turn
    /// into false.
    /// </summary>
    private readonly Dictionary<NotificationGroupScope, string> _groupScopeSubscribeActions;

    private readonly Dictionary<NotificationGroupScope, string> _groupScopeUnsubscribeActions;
    private protected readonly IMapper _mapper;

    private protected readonly ILogger<PushNotificationReceiverBase<TNotificationModel, TBaseNotificationModel>> _logger;
    private protected IHub<TBaseNotificationModel>? _hub;
    /// <summary>
    /// Retries after the first attempt, so StartAsync can run up to six times.
    /// </summary>
    private const int _retryCount = 5;

    protected PushNotificationReceiverBase(
        IHubFactory<TBaseNotificationModel> hubFactory,
        IMapper mapper,
        ILogger<PushNotificationReceiverBase<TNotificationModel, TBaseNotificationModel>> logger)
    {
        _hubFactory = hubFactory;
        _mapper = mapper;
        _logger = logger;
        _currentSubscriptions = new ConcurrentDictionary<NotificationGroupScope, List<object>>();

        _groupScopeSubscribeActions = new Dictionary<NotificationGroupScope, string>
        {
            { NotificationGroupScope.Event, "AddToEventGroup" },
            { NotificationGroupScope.League, "AddToLeagueGroup" },
            { NotificationGroupScope.Sport, "AddToSportGroup" },
            { NotificationGroupScope.User, "AddToPlayerGroup" }
        };

        _groupScopeUnsubscribeActions = new Dictionary<NotificationGroupScope, string>
        {
            { NotificationGroupScope.Event, "RemoveFromEventGroup" },
            { NotificationGroupScope.League, "RemoveFromLeagueGroup" },
            { NotificationGroupScope.Sport, "RemoveFromSportGroup" },
            { NotificationGroupScope.User, "RemoveFromPlayerGroup" }
        };

        // Empty handlers make both events non-null, which lets ProcessNotification invoke
        // PushNotificationArrived without a null check.
        PushNotificationArrived += delegate
        {
        };
        HubConnectionClosed += delegate
        {
        };
    }

    /// <summary>
    /// Reports false while no hub has been created yet.
    /// </summary>
    public bool IsConnected => _hub?.IsConnected() ?? false;

    public event EventHandler<TNotificationModel> PushNotificationArrived;
    public event EventHandler HubConnectionClosed;

    /// <summary>
    /// Default conversion through AutoMapper; an override returning null makes ProcessNotification
    /// drop the notification.
    /// </summary>
    private protected virtual Task<TNotificationModel> NotificationTransformation(TBaseNotificationModel notificationModel)
    {
        return Task.FromResult(_mapper.Map<TNotificationModel>(notificationModel));
    }

    /// <summary>
    /// Filter hook checked before the transformation; returning false drops the notification
    /// without mapping it.
    /// </summary>
    private protected virtual bool CanTriggerEvent(TBaseNotificationModel notificationModel)
    {
        return true;
    }

    public async Task<bool> ConnectAsync(CancellationToken cancellationToken)
    {
        // A live hub short-circuits to true; a dead one is disposed before its replacement is
        // created.
        if (await CheckConnectionOrDispose())
        {
            return true;
        }

        _hub = _hubFactory.GetHub();
        // The handler is attached before StartAsync, so it is in place from the moment the hub
        // starts.
        _hub.On(ProcessNotification);
        try
        {
            // Only HTTP and WebSocket failures are retried, with decorrelated jitter around a
            // one-second first delay. Any other exception, or the last handled one after five
            // retries, reaches the catch blocks below and yields false.
            var policy = Policy
                .Handle<HttpRequestException>()
                .Or<WebSocketException>()
                .WaitAndRetryAsync(Backoff.DecorrelatedJitterBackoffV2(TimeSpan.FromSeconds(1), _retryCount),
                    (exception, time) =>
                    {
                        _logger.LogError("Error connecting to the notification hub. Error message: {errorMessage} at {time}", exception.Message, time);
                    });

            await policy.ExecuteAsync(async () => { await _hub.StartAsync(cancellationToken); });

            // Attached as soon as the hub has started, so a failing replay below, which lands in
            // the catch blocks and reports false, still leaves disconnects reported.
            _hub.ConnectionClosed += Hub_ConnectionClosed;

            await UpdateSubscriptionsAsync(cancellationToken);

            return true;
        }
        catch (WebSocketException webSocketException)
        {
            _logger.LogError("Error connecting hub via WebSocket: {errorMessage}", webSocketException.Message);
        }
        catch (HttpRequestException httpRequestException)
        {
            _logger.LogError("Error connecting hub via HTTP: {errorMessage}", httpRequestException.Message);
        }
        catch (Exception ex)
        {
            _logger.LogError("Error connecting hub: {errorMessage}", ex.Message);
        }

        return false;
    }


    private async Task UpdateSubscriptionsAsync(CancellationToken cancellationToken)
    {
        // Does nothing while disconnected; the map still keeps the subscriptions for the next
        // successful connect.
        if (_hub is null || !_hub.IsConnected())
        {
            return;
        }

        // Example: {Event: [7, 9], User: [42]} produces AddToEventGroup(7), AddToEventGroup(9) and
        // AddToPlayerGroup(42). The first exception stops the replay and propagates to
        // ConnectAsync.
        foreach (var (scope, identifiers) in _currentSubscriptions)
        {
            foreach (var groupIdentifier in identifiers)
            {
                _logger.LogDebug("Connecting to group scope: {groupScope} with identifier: {groupIdentifier}.", scope, groupIdentifier);
                await _hub.InvokeAsync(_groupScopeSubscribeActions[scope], groupIdentifier, cancellationToken);
            }
        }
    }

    /// <summary>
    /// async void because the hub callback takes a plain delegate; nothing can await or catch an
    /// exception thrown here, including from a subscriber, so it is caught and logged here.
    /// </summary>
    private async void ProcessNotification(TBaseNotificationModel receivedNotification)
    {
        try
        {
            if (!CanTriggerEvent(receivedNotification))
            {
                return;
            }

            // Exceptions from either hook or from a subscriber end up in the catch below rather
            // than escaping the callback.
            var pushMessage = await NotificationTransformation(receivedNotification);

            if (pushMessage is null)
            {
                return;
            }

            PushNotificationArrived(this, pushMessage);
        }
        catch (Exception ex)
        {
            _logger.LogError("Error while processing the notification. Error message: {errorMessage}", ex.Message);
        }
    }

    private async Task<bool> CheckConnectionOrDispose()
    {
        try
        {
            // Leaves _hub pointing at a disposed instance; ConnectAsync overwrites it right after
            // a false result.
            if (_hub?.IsConnected() ?? false)
            {
                return true;
            }

            if (_hub != null)
            {
                await _hub.DisposeAsync();
            }
        }
        catch (ObjectDisposedException)
        {
            _logger.LogDebug("The hub has been already disposed.");
        }


        return false;
    }

    private void Hub_ConnectionClosed(object sender, EventArgs e)
    {
        _logger.LogWarning("The notification hub of type: {notificationHubType} has been disconnected.", typeof(TNotificationModel).Name);
        // Re-raises the disconnect with this receiver as sender, so subscribers never see the hub
        // object.
        HubConnectionClosed?.Invoke(this, e);
    }

    public async Task<bool> SubscribeToGroupAsync(NotificationGroupScope groupScope, object groupIdentifier, bool unsubscribeFromOthers = false, CancellationToken cancellationToken = default)
    {
        _logger.LogDebug("Requesting join to group scope: {groupScope} with identifier: {groupIdentifier}.", Enum.GetName(groupScope), groupIdentifier);

        if (!_hub?.IsConnected() ?? false)
        {
            await ConnectAsync(cancellationToken);
        }

        // A null identifier is rejected here, before any hub call or bookkeeping.
        if (!(_hub?.IsConnected() ?? false) || groupIdentifier == null)
        {
            _logger.LogError("Could not join to the group scope: {groupScope} with identifier: {groupIdentifier}.", Enum.GetName(groupScope), groupIdentifier);
            return false;
        }

        // A duplicate returns false without calling the hub and without clearing the scope, even
        // when unsubscribeFromOthers is set.
        if (_currentSubscriptions.TryGetValue(groupScope, out var identifiers) && identifiers.Contains(groupIdentifier))
        {
            _logger.LogDebug("Trying to join an already subscribed identifier {groupIdentifier} in the scope {groupScope}.", groupIdentifier, groupScope);
            return false;
        }

        if (unsubscribeFromOthers)
        {
            // Clearing happens before the join, so a failed join can leave the scope empty.
            await UnsubscribeAllFromScope(groupScope, cancellationToken);
        }

        try
        {
            await _hub.InvokeAsync(_groupScopeSubscribeActions[groupScope], groupIdentifier, cancellationToken);
            // Builds a new list instead of adding to the stored one. Example: [7] plus 9 stores a
            // fresh [7, 9], and [7] itself is left unchanged.
            _currentSubscriptions.AddOrUpdate(groupScope, new List<object>(1) { groupIdentifier },
                (scope, identifiers) =>
                {
                    if (!identifiers.Contains(groupIdentifier))
                    {
                        return [..identifiers, groupIdentifier];
                    }

                    return identifiers;
                });

            _logger.LogDebug("Connected to group scope: {groupScope} with identifier: {groupIdentifier}.", Enum.GetName(groupScope), groupIdentifier);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("Could not join to the group scope: {groupScope} with identifier: {groupIdentifier}. Error message: {errorMessage}", Enum.GetName(groupScope), groupIdentifier, ex.Message);
            return false;
        }
    }

    public async Task<bool> UnsubscribeFromGroupAsync(NotificationGroupScope groupScope, object groupIdentifier, CancellationToken cancellationToken = default)
    {
        _logger.LogDebug("Requesting leave the group scope: {groupScope} with identifier: {groupIdentifier}.", Enum.GetName(groupScope), groupIdentifier);
        if (!(_hub?.IsConnected() ?? false) || groupIdentifier == null)
        {
            _logger.LogError("Could not leave the group scope: {groupScope} with identifier: {groupIdentifier}.", Enum.GetName(groupScope), groupIdentifier);
            return false;
        }

        // Leaving a group that was never joined counts as success, which makes repeated calls
        // harmless.
        if (!_currentSubscriptions.TryGetValue(groupScope, out var identifiers) || !identifiers.Contains(groupIdentifier))
        {
            return true;
        }

        try
        {
            await _hub.InvokeAsync(_groupScopeUnsubscribeActions[groupScope], groupIdentifier, cancellationToken);
            // Replaces the list only if the stored reference is still the one read above. Example:
            // [7, 9] leaving 7 stores [9]. An emptied list stays under its key, which
            // UnsubscribeAllFromScope treats as having no subscriptions.
            _currentSubscriptions.TryUpdate(groupScope, [..identifiers.Except([groupIdentifier])], identifiers);
            _logger.LogDebug("Leaved the group scope: {groupScope} with identifier: {groupIdentifier}.", Enum.GetName(groupScope), groupIdentifier);
            return true;
        }
        catch (Exception e)
        {
            _logger.LogError("Error while trying to unsubscribe from group scope: {groupScope} with identifier: {groupIdentifier}. Error message: {errorMessage}", groupScope, groupIdentifier, e.Message);
            return false;
        }
    }

    public async Task UnsubscribeAllFromScope(NotificationGroupScope groupScope, CancellationToken cancellationToken)
    {
        _logger.LogDebug("Requested remove all events from scope {groupScope}", groupScope);

        if (!_currentSubscriptions.TryGetValue(groupScope, out var subscriptionIdentifiers) || subscriptionIdentifiers.Count == 0)
        {
            _logger.LogDebug("No subscriptions for scope: {groupScope}", groupScope);
            return;
        }

        // Works from a copy, because each UnsubscribeFromGroupAsync call replaces the stored list.
        var subscriptionsQueue = new Queue<object>(subscriptionIdentifiers);

        var failedToUnsubscribe = new List<object>();

        while (subscriptionsQueue.TryDequeue(out var subscriptionIdentifier))
        {
            try
            {
                _logger.LogDebug("Trying unsubscribe from subscription: {identifier}", subscriptionIdentifier);

                // A false result, such as one from a disconnected hub or a failed hub call, keeps
                // the identifier for the update below instead of stopping the loop.
                if (!await UnsubscribeFromGroupAsync(groupScope, subscriptionIdentifier, cancellationToken))
                {
                    failedToUnsubscribe.Add(subscriptionIdentifier);
                }
            }
            catch (TaskCanceledException ex)
            {
                // Cancellation stops the loop; identifiers already processed stay updated, and the
                // rest remain recorded.
                _logger.LogWarning("Failed to unsubscribe from group scope: {groupScope}. {exceptionMessage}", groupScope, ex.Message);
                return;
            }
        }

        if (failedToUnsubscribe.Count == 0)
        {
            // With no failures the whole scope key is dropped.
            _currentSubscriptions.TryRemove(groupScope, out _);
            return;
        }

        // Example: [1, 2, 3] where only 2 fails gives [2]. The swap succeeds only if the stored
        // list is still the reference read at the start.
        _currentSubscriptions.TryUpdate(groupScope, failedToUnsubscribe, subscriptionIdentifiers);
    }

    public async Task UnsubscribeFromAllAsync(CancellationToken cancellationToken = default)
    {
        _logger.LogDebug("Requested remove other active subscriptions.");

        // Takes a snapshot of the keys, because UnsubscribeAllFromScope removes entries during the
        // loop.
        var subscriptionsScopesQueue = new Queue<NotificationGroupScope>(_currentSubscriptions.Keys);

        while (subscriptionsScopesQueue.TryDequeue(out var subscriptionScope))
        {
            await UnsubscribeAllFromScope(subscriptionScope, cancellationToken);
        }
    }

    public async Task DisconnectAsync(CancellationToken cancellationToken = default)
    {
        if (_hub is null)
        {
            return;
        }

        // Stops the hub but keeps it and the subscription map. A later ConnectAsync sees it
        // disconnected, disposes it, and replays the map on a new hub.
        await _hub.StopAsync(cancellationToken);
    }

    public async ValueTask DisposeAsync()
    {
        if (_hub is not null)
        {
            // Subscriptions and event handlers are left in place; only the hub is released.
            await _hub.DisposeAsync();
        }

        GC.SuppressFinalize(this);
    }
}
