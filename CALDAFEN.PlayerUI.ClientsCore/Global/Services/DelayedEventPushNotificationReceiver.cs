/*
 * Wraps the basic event receiver and debounces its notifications per event Id, so a burst of
 * updates for one event becomes a single merged, transformed event raised after a quiet period.
 * Connection and group calls pass straight through to the inner receiver. Each arrival cancels any
 * wait already queued for that Id, merges the update into a pending event, and starts a new 1500
 * ms wait. When a wait completes, the pending event is either marked new or merged with the cached
 * copy, transformed by the event service, written back to the cache, and raised on
 * PushNotificationArrived.
 */
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Helpers;

namespace CALDAFEN.PlayerUI.ClientsCore.Global.Services;

/// <summary>
/// A wrapped push notification receiver that controls processing of events received to the target.
/// </summary>
/// <remarks>
/// You should resolve it from DI by the registered key. 
/// Example: An attribute in the service constructor for constructor injection.
/// The key example: <code>[FromKeyedServices(BasicEventPushNotificationReceiver.ServiceKey)]</code>
/// </remarks>
public class DelayedEventPushNotificationReceiver : IPushNotificationReceiver<Event>
{
    /// <summary>
    /// Whether the receiver is currently connected to hub.
    /// </summary>
    public bool IsConnected => _basicPushNotificationReceiver.IsConnected;
    
    /// <inheritdoc />
    public event EventHandler<Event> PushNotificationArrived = (_, _) => { };

    /// <inheritdoc />
    public event EventHandler HubConnectionClosed = (_, _) => { };

    /// <summary>
    /// Keyed in by the basic receiver's service key. Its PushNotificationArrived feeds the debounce
    /// path, and its HubConnectionClosed is re-raised from here.
    /// </summary>
    private readonly IPushNotificationReceiver<Event> _basicPushNotificationReceiver;
    private readonly ICache<uint, Event> _cache;
    private readonly IEventService _eventService;
    private readonly IOddVariationCalculator _variationCalculator;
    private readonly ILogger<DelayedEventPushNotificationReceiver> _logger;

    /// <summary>
    /// Holds at most one token source per event Id, always the one for the latest arrival.
    /// Cancelling it stops the wait started by an earlier arrival.
    /// </summary>
    private readonly ConcurrentDictionary<uint, CancellationTokenSource> _enqueuedEventsCancellationTokenSources = new();
    /// <summary>
    /// Accumulates updates for an Id until they are pushed. Later arrivals are merged into the same
    /// instance rather than replacing it.
    /// </summary>
    private readonly ConcurrentDictionary<uint, Event> _pendingStoredEvents = new();
    /// <summary>
    /// Quiet period in milliseconds. For example, updates at 0 ms and 1000 ms cancel the first
    /// wait, and one merged event is processed at about 2500 ms.
    /// </summary>
    private const int _delayPeriod = 1500;

    /// <summary>
    /// Creates the receiver wrapping the basic event receiver.
    /// </summary>
    /// <param name="basicPushNotificationReceiver"></param>
    /// <param name="cache"></param>
    /// <param name="eventService"></param>
    /// <param name="variationCalculator"></param>
    /// <param name="logger"></param>
    public DelayedEventPushNotificationReceiver(
        [FromKeyedServices(BasicEventPushNotificationReceiver.ServiceKey)]
        IPushNotificationReceiver<Event> basicPushNotificationReceiver,
        ICache<uint, Event> cache,
        IEventService eventService,
        IOddVariationCalculator variationCalculator,
        ILogger<DelayedEventPushNotificationReceiver> logger)
    {
        _basicPushNotificationReceiver = basicPushNotificationReceiver;
        _cache = cache;
        _eventService = eventService;
        _variationCalculator = variationCalculator;
        _logger = logger;

        _basicPushNotificationReceiver.PushNotificationArrived += BasicPushNotificationReceiver_PushNotificationArrived;
        // Forwarded with this receiver as sender, so subscribers see the wrapper rather than the
        // inner receiver.
        _basicPushNotificationReceiver.HubConnectionClosed += (_, args) => HubConnectionClosed?.Invoke(this, args);
    }

    /// <inheritdoc />
    public async Task<bool> ConnectAsync(CancellationToken cancellationToken)
    {
        // All connection and group management is delegated unchanged; only the notification path
        // is altered by this class.
        return await _basicPushNotificationReceiver.ConnectAsync(cancellationToken);
    }

    /// <inheritdoc />
    public async Task<bool> SubscribeToGroupAsync(
        NotificationGroupScope groupScope,
        object groupIdentifier,
        bool unsubscribeFromOthers = false,
        CancellationToken cancellationToken = default)
    {
        return await _basicPushNotificationReceiver.SubscribeToGroupAsync(
            groupScope, 
            groupIdentifier,
            unsubscribeFromOthers,
            cancellationToken);
    }

    /// <inheritdoc />
    public async Task UnsubscribeFromAllAsync(CancellationToken cancellationToken = default)
    {
        await _basicPushNotificationReceiver.UnsubscribeFromAllAsync(cancellationToken);
    }

    /// <inheritdoc />
    public async Task<bool> UnsubscribeFromGroupAsync(
        NotificationGroupScope groupScope,
        object groupIdentifier,
        CancellationToken cancellationToken = default
    )
    {
        return await _basicPushNotificationReceiver.UnsubscribeFromGroupAsync(groupScope, groupIdentifier, cancellationToken);
    }

    /// <summary>
    /// Async void because it is an event handler. Failures after the delay starts are caught inside
    /// DelayedProcessEventAsync.
    /// </summary>
    private async void BasicPushNotificationReceiver_PushNotificationArrived(object? sender, Event receivedEvent)
    {
        _logger.LogDebug("Notification received: {eventId}", receivedEvent.Id);

        // The removed source is cancelled, so its pending Task.Delay throws and that earlier call
        // ends without pushing.
        if (_enqueuedEventsCancellationTokenSources.TryRemove(receivedEvent.Id, out var previousCts))
        {
            previousCts.Cancel(); // Cancel previous queued event.
        }

        // A first arrival is stored as is. A later one is merged into the stored instance and that
        // same instance is returned, so any in-flight processing for this Id sees the newer data.
        var pendingEvent = _pendingStoredEvents.AddOrUpdate(
            receivedEvent.Id,
            receivedEvent,
            (_, oldEvent) =>
            {
                oldEvent.Merge(receivedEvent);
                return oldEvent;
            });

        var newCts = new CancellationTokenSource();
        // Overwrites whatever source is present, so the dictionary always points at this arrival's
        // token.
        _enqueuedEventsCancellationTokenSources.AddOrUpdate(
            receivedEvent.Id,
            newCts,
            (_, _) => newCts);

        await DelayedProcessEventAsync(pendingEvent, newCts.Token);
    }

    async Task DelayedProcessEventAsync(Event pendingEvent, CancellationToken cancellationToken = default)
    {
        try
        {
            // Cancellation during the wait surfaces as TaskCanceledException and is handled by the
            // catch below.
            await Task.Delay(_delayPeriod, cancellationToken);

            // Covers a cancellation that lands after the delay completed but before this line
            // runs.
            if (cancellationToken.IsCancellationRequested)
            {
                _logger.LogDebug("Processing stopped due new event received: {eventId}", pendingEvent.Id);
                return;
            }

            _logger.LogDebug("Started for processing for: {eventId}", pendingEvent.Id);

            // A null result means the event was skipped or failed and has already been logged, so
            // nothing is raised.
            var processedEvent = await ProcessAndTransformAsync(pendingEvent);

            if (processedEvent is null)
            {
                return;
            }

            // A newer update for this Id arrived during the transformation and was merged into the
            // same pending event; its own call clears the state and pushes, so this one stops.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // Clears this Id's state before raising, so the next arrival starts a fresh pending
            // event and a fresh wait.
            if (_enqueuedEventsCancellationTokenSources.TryRemove(
                    pendingEvent.Id,
                    out var currentCancellationTokenSource
                )
               )
            {
                currentCancellationTokenSource.Dispose();
            }

            _pendingStoredEvents.TryRemove(pendingEvent.Id, out var _);
            PushNotificationArrived?.Invoke(this, processedEvent);

            _logger.LogDebug("Event processed and triggered: {eventId}", processedEvent.Id);
        }
        catch (TaskCanceledException)
        {
            _logger.LogDebug("Processing stopped due new event received: {eventId}", pendingEvent.Id);
        }
        catch (Exception ex)
        {
            // Logged rather than rethrown, so nothing escapes into the async void handler that
            // awaited this method.
            _logger.LogError("Error while processing the event notification. Error message: {errorMessage}", ex.Message);
        }
    }

    private async Task<Event?> ProcessAndTransformAsync(Event @event)
    {
        // An event seen for the first time is transformed and flagged as new but not added to the
        // cache here.
        if (!_cache.TryGetValue(@event.Id, out var cachedEvent))
        {
            try
            {
                _logger.LogInformation("Event {eventId} not cached.", @event.Id);

                Event eventReturn;
                // A null Markets list makes the comparison false, so an event without markets is
                // passed through untransformed.
                if (@event.Markets?.Count > 0)
                {
                    eventReturn = await _eventService.ApplyTransformationAsync(@event);
                }
                else
                {
                    eventReturn = @event;
                }

                eventReturn.IsNew = true;

                return eventReturn;
            }
            catch (Exception ex)
            {
                _logger.LogError(
                    "Error while processing the event notification. Error message: {errorMessage}",
                    ex.Message
                );

                LogEvent(@event, ex.Message);

                return null;
            }
        }

        // TryGetValue succeeded but the stored value is null, so the update is dropped.
        if (cachedEvent is null) // Possibly an race condition on concurrent dictionary.. Skipping event..
        {
            return null;
        }

        // Set on the cached instance before the copy below, so the copy also carries IsNew false.
        cachedEvent.IsNew = false;

        // A shallow record copy with an empty market list, so the merge builds markets from the
        // incoming update only. The cached markets are then used solely as the source of odd
        // details.
        var cachedWithoutMarkets = cachedEvent with
        {
            Markets = []
        };

        cachedWithoutMarkets.Merge(@event);
        cachedWithoutMarkets.FillOddDetails(cachedEvent.Markets);

        // Live events keep all markets. Otherwise a market is dropped if any odd lacks DGS data;
        // for example, 3 markets with one odd missing DSpId leave 2, so discardedMarketsCount is
        // 1.
        var filteredEvent = cachedWithoutMarkets with
        {
            Markets = cachedWithoutMarkets.IsLive ? cachedWithoutMarkets.Markets : [.. cachedWithoutMarkets.Markets.Where(m => !AnyOddsAreMissingDgsData(m))]
        };

        var discardedMarketsCount = cachedWithoutMarkets.Markets.Count - filteredEvent.Markets.Count;
        if (discardedMarketsCount > 0)
        {
            _logger.LogDebug(
                "Were discarded {marketDiff} markets from received event {eventId} due missing DGS data. Processing only {remainingMarkets} markets remaining.",
                discardedMarketsCount,
                filteredEvent.Id,
                filteredEvent.Markets.Count);
        }
        
        try
        {
            Event processedEvent;
            
            // Null or empty markets after filtering skip the event service and use the filtered
            // event unchanged.
            if (filteredEvent.Markets?.Count > 0)
            {
                processedEvent = await _eventService.ApplyTransformationAsync(filteredEvent);
            }
            else
            {
                processedEvent = filteredEvent;
            }
            
            // The processed delta is merged into the cached instance, which is stored back and
            // returned, so subscribers receive the full cached event.
            cachedEvent.Merge(processedEvent);
            _cache[cachedEvent.Id] = cachedEvent;
            
            return cachedEvent;
        }
        catch (Exception ex)
        {
            _logger.LogError(
                "Error while processing the event notification. Error message: {errorMessage}",
                ex.Message
            );

            // Logs the working copy, which holds the merged update rather than the cached state.
            LogEvent(cachedWithoutMarkets, ex.Message);

            return null;
        }
    }

    /// <summary>
    /// A market whose Odds is null, or whose list is empty, counts as complete and is kept.
    /// </summary>
    private static bool AnyOddsAreMissingDgsData(Market market) => market.Odds?.Any(odd => !odd.DGtId.HasValue || odd.DSpId is null) ?? false;

    private void LogEvent(Event @event, string text)
    {
        // To remove unnecessary redundancy.
        var eventLogging = @event with
        {
            // Removes the markets redundancy.
            Markets = @event.Markets?.Select(
                m =>
                {
                    // Each odd is passed through ModelHelpers.RemoveOddRedundancyReferences before
                    // serialization.
                    return m with
                    {
                        // Removes the odds redundancy.
                        Odds = m.Odds?.Select(o => ModelHelpers.RemoveOddRedundancyReferences(o)).ToList()
                    };
                }).ToList(),

            // Removes the fixtures redundancy.
            Fixtures = @event.Fixtures?.Select(f => f with { Event = null }).ToList()
        };
        // Serialization or logging failures are reduced to a debug message, so diagnostics never
        // turn into a second error.
        try
        {
            _logger.LogDebug("{text}", text);
            _logger.LogDebug("{event}", System.Text.Json.JsonSerializer.Serialize(eventLogging));
        }
        catch (Exception ex)
        {
            _logger.LogDebug(
                "Error logging event {eventId} with text {text}. Error message: {errorMessage}",
                @event.Id,
                text,
                ex.Message);
        }
    }

    /// <inheritdoc />
    public Task UnsubscribeAllFromScope(
        NotificationGroupScope groupScope,
        CancellationToken cancellationToken)
    {
        return _basicPushNotificationReceiver.UnsubscribeAllFromScope(groupScope, cancellationToken);
    }

    /// <inheritdoc />
    public async Task DisconnectAsync(CancellationToken cancellationToken = default)
    {
        await _basicPushNotificationReceiver.DisconnectAsync(cancellationToken);
    }

    /// <inheritdoc />
    public async ValueTask DisposeAsync()
    {
        // Only the inner receiver is disposed. The wrapper's subscriptions and any pending waits
        // are left as they are.
        await _basicPushNotificationReceiver.DisposeAsync();

        GC.SuppressFinalize(this);
    }
}
