/*
 * Buffers events from a keyed inner push receiver. Every 1500 ms it drains the buffer, folds
 * events that share an Id into one, enriches each against the cached copy and raises
 * PushNotificationArrived with the result. Connection and group subscription calls pass straight
 * to the inner receiver. The inner handler appends to the shared pending list under a lock and
 * starts the periodic loop when the running flag is clear; the loop keeps draining until its token
 * is cancelled or a call throws. The cache holds the last processed state per event Id, and each
 * pass both reads and rewrites it.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Exceptions;
using CALDAFEN.PlayerUI.ClientsCore.Events.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Global.Models;
using CALDAFEN.PlayerUI.ClientsCore.Helpers;

namespace CALDAFEN.PlayerUI.ClientsCore.Global.Services;
public class EnqueuedDelayedEventPushNotificationReceiver : IPushNotificationReceiver<Event>, IAsyncDisposable {
    private readonly IPushNotificationReceiver<Event> _basicPushNotificationReceiver;
    private readonly ICache<uint, Event> _cache;
    private readonly IEventService _eventService;
    private readonly IOddVariationCalculator _variationCalculator;
    private readonly IOptions<PushNotificationsSettings> _settings;
    private readonly ILogger<EnqueuedDelayedEventPushNotificationReceiver> _logger;

    /// <summary>
    /// Replaced each time a new processing loop starts; its token is the one the loop observes, and
    /// DisposeAsync cancels the current one.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;
    /// <summary>
    /// Events received but not yet drained; each access goes through a lock on this list because
    /// the inner handler adds to it while the loop empties it.
    /// </summary>
    private readonly List<Event> _pendingEvents;
    /// <summary>
    /// Set while PeriodicProcessingAsync runs and cleared in its finally block; the arrival handler
    /// checks it to decide whether to start a loop.
    /// </summary>
    private bool _processingIsRunning;

    /// <summary>
    /// Milliseconds the loop waits before each drain, so events arriving within one window are
    /// batched and merged together.
    /// </summary>
    private const int _delayPeriod = 1500;

    public event EventHandler<Event> PushNotificationArrived = delegate {};
    public event EventHandler HubConnectionClosed = delegate {};

    public bool IsConnected => _basicPushNotificationReceiver.IsConnected;

    public EnqueuedDelayedEventPushNotificationReceiver([FromKeyedServices(BasicEventPushNotificationReceiver.ServiceKey)]IPushNotificationReceiver<Event> basicPushNotificationReceiver, ICache<uint, Event> cache, IEventService eventService, IOddVariationCalculator variationCalculator, IOptions<PushNotificationsSettings> settings, ILogger<EnqueuedDelayedEventPushNotificationReceiver> logger) {
        _basicPushNotificationReceiver = basicPushNotificationReceiver;
        _cache = cache;
        _eventService = eventService;
        _variationCalculator = variationCalculator;
        _settings = settings;
        _logger = logger;

        // HubConnectionClosed is raised again through this receiver's own event, so handlers added
        // after construction are called too.
        _basicPushNotificationReceiver.PushNotificationArrived += BasicPushNotificationReceiver_PushNotificationArrived;
        _basicPushNotificationReceiver.HubConnectionClosed += (_, args) => HubConnectionClosed?.Invoke(this, args);
        _pendingEvents = [];
        _cancellationTokenSource = new CancellationTokenSource();
    }

    /// <summary>
    /// Connect to the notifications hub.
    /// </summary>
    public async Task<bool> ConnectAsync(CancellationToken cancellationToken) {
        return await _basicPushNotificationReceiver.ConnectAsync(cancellationToken);
    }

    /// <summary>
    /// Connects to the notification hub and subscribes to a group.
    /// If already connected, it subscribes to the group and, unsubscribes from other groups, if specified.
    /// </summary>
    public async Task<bool> SubscribeToGroupAsync(NotificationGroupScope groupScope, object groupIdentifier, bool unsubscribeFromOthers = false, CancellationToken cancellationToken = default) {
        return await _basicPushNotificationReceiver.SubscribeToGroupAsync(groupScope, groupIdentifier, unsubscribeFromOthers, cancellationToken);
    }

    /// <summary>
    /// Unsubscribes from all groups.
    /// </summary>
    public async Task UnsubscribeFromAllAsync(CancellationToken cancellationToken = default) {
        await _basicPushNotificationReceiver.UnsubscribeFromAllAsync(cancellationToken);
    }

    /// <summary>
    /// Unsubscribe from a specific group.
    /// </summary>
    public async Task<bool> UnsubscribeFromGroupAsync(NotificationGroupScope groupScope, object groupIdentifier, CancellationToken cancellationToken = default) {
        return await _basicPushNotificationReceiver.UnsubscribeFromGroupAsync(groupScope, groupIdentifier, cancellationToken);
    }

    private async void BasicPushNotificationReceiver_PushNotificationArrived(object? sender, Event receivedEvent) {
        _logger.LogDebug("Notification received: {eventId}", receivedEvent.Id);
        // When live notifications are turned off in settings, live events are dropped before they
        // reach the buffer; non-live events go on to the buffer.
        if (!_settings.Value.AllowLiveEventsNotifications && receivedEvent.IsLive) {
            _logger.LogDebug("Notification discarded due not live notifications allowed.");
            return;
        }

        lock (_pendingEvents) {
            _pendingEvents.Add(receivedEvent);
        }

        // The old token source is cancelled and disposed before a fresh one is created for the new
        // loop. The handler awaits the loop, so this invocation stays pending for as long as the
        // loop runs.
        if (!_processingIsRunning) {
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
            _cancellationTokenSource = new CancellationTokenSource();

            await PeriodicProcessingAsync(_cancellationTokenSource.Token);
        }
    }

    private async Task PeriodicProcessingAsync(CancellationToken cancellationToken) {
        _processingIsRunning = true;
        try {
            // Each iteration waits the delay, snapshots and clears the buffer, merges per Id, then
            // processes and raises each merged event in turn. An empty drain yields nothing and
            // the loop simply waits again.
            while (!cancellationToken.IsCancellationRequested) {
                await Task.Delay(_delayPeriod, cancellationToken);

                if (cancellationToken.IsCancellationRequested) {
                    break;
                }

                List<Event> pendingEvents;
                IEnumerable<Event> eventsToTrigger;

                // Copying and clearing under the same lock means an event added concurrently lands
                // either in this batch or the next, not between the copy and the clear.
                lock (_pendingEvents) {
                    pendingEvents = [.. _pendingEvents];
                    _pendingEvents.Clear();
                }

                eventsToTrigger = MergeEvents(pendingEvents);

                foreach (var @event in eventsToTrigger) {
                    _logger.LogDebug("Started for processing for: {eventId}", @event.Id);
                    var transformedEvent = await ProcessAndTransformAsync(@event);
                    if (transformedEvent is not null) {
                        PushNotificationArrived?.Invoke(this, transformedEvent);
                        _logger.LogDebug("Event processed and triggered: {eventId}", transformedEvent.Id);
                    }
                }
            }
        } catch (TaskCanceledException) {
            _logger.LogWarning("The periodic processing of notifications events was cancelled.");
        } catch (Exception ex) {
            _logger.LogError("Unexpected error during periodic processing: {message}", ex.Message);
        } finally {
            _processingIsRunning = false;
        }
    }

    /// <summary>
    /// Groups by Id, sorts each group by Created ascending and folds it into the earliest event by
    /// calling Merge with each later one. Example: A (Created 1), B (2) and C (3) with one Id give
    /// A.Merge(B), then A.Merge(C), and A is yielded, changed in place.
    /// </summary>
    private static IEnumerable<Event> MergeEvents(List<Event> events) {
        var eventsById = events.GroupBy(e => e.Id);

        foreach (var group in eventsById) {
            yield return group.OrderBy(e => e.Created).Aggregate((accumulated, current) => {
                accumulated.Merge(current);
                return accumulated;
            });
        }
    }

    /// <summary>
    /// Returns null when the event cannot be fetched, when the cache entry is null or when
    /// transformation fails; the loop skips null results.
    /// </summary>
    private async Task<Event?> ProcessAndTransformAsync(Event notificationEvent) {
        // An event not yet cached is fetched in full from the event service, flagged IsNew and
        // cached as-is, without merging the notification into it.
        if (!_cache.TryGetValue(notificationEvent.Id, out var cachedEvent)) {
            try {
                _logger.LogInformation("Event {eventId} not cached.", notificationEvent.Id);
                Event @event = (await _eventService.GetEventAsync(notificationEvent.Id)).Event;
                @event.IsNew = true;
                _cache[notificationEvent.Id] = @event;
                return @event;
            } catch (EventNotFoundException) {
                _logger.LogWarning("The new event {eventId} was not found.", notificationEvent.Id);
                return null;
            } catch (Exception ex) {
                _logger.LogError("Error while processing the event notification. Error message: {errorMessage}", ex.Message);
                LogEvent(notificationEvent, ex.Message);
                return null;
            }
        }

        if (cachedEvent is null) {
            return null;
        }

        // IsNew is cleared on the cached instance itself, before any copies are taken from it.
        cachedEvent.IsNew = false;

        // The copy starts with no markets, so after Merge its markets come from the notification,
        // and FillOddDetails draws details from the cached markets.
        var cachedWithoutMarkets = cachedEvent with { Markets = [] };
        cachedWithoutMarkets.Merge(notificationEvent);
        cachedWithoutMarkets.FillOddDetails(cachedEvent.Markets);

        // A shallow record copy, so assigning Markets on it leaves cachedWithoutMarkets.Markets
        // unchanged for the count below.
        Event evtAvailableForProcess = cachedWithoutMarkets with { };

        // If not live, don't allow to process markets without dgs/dsp data
        evtAvailableForProcess.Markets = cachedWithoutMarkets.IsLive
            ? cachedWithoutMarkets.Markets
            : [.. cachedWithoutMarkets.Markets.Where(m => !AnyOddsAreMissingDgsData(m))];

        // Counts markets dropped by the DGS filter; for live events both lists are the same, so
        // the count is zero. Example: 5 markets with 2 missing ids give 3 kept and 2 logged.
        var marketsWithoutDgsData = cachedWithoutMarkets.Markets.Count - evtAvailableForProcess.Markets.Count;

        if (marketsWithoutDgsData > 0) {
            _logger.LogDebug("Were discarded {marketDiff} markets from received event {eventId} due missing DGS data. Processing only {remainingMarkets} markets remaining.", marketsWithoutDgsData, evtAvailableForProcess.Id, evtAvailableForProcess.Markets.Count);
        }
        try {
            // With no markets left, the transformation service is skipped and the filtered copy is
            // used as the processed event.
            Event processedEvt = evtAvailableForProcess.Markets?.Count > 0
                ? await _eventService.ApplyTransformationAsync(evtAvailableForProcess)
                : evtAvailableForProcess;

            // The processed data is merged into a clone of the cached event, and markets whose
            // odds list is empty or null are marked Offline. Odds variation is computed against
            // the previous cached state, and RelatedIds is kept from the cache before the result
            // replaces the cache entry.
            var cachedMerged = cachedEvent.CloneMerge(processedEvt);
            cachedMerged.Markets = cachedMerged
                .Markets
                ?.Select(market => market.Odds?.Count > 0 ? market : market with { Status = Status.Offline })
                .ToList();
            cachedMerged.UpdateOddsVariation(cachedEvent, _variationCalculator);
            cachedMerged.RelatedIds = cachedEvent.RelatedIds;

            _cache[cachedEvent.Id] = cachedMerged;

            return cachedMerged;   
        } catch (Exception ex) {
            _logger.LogError("Error while processing the event notification. Error message: {errorMessage}", ex.Message);
            LogEvent(cachedWithoutMarkets, ex.Message);
            return null;
        }
    }

    /// <summary>
    /// True when any odd lacks DGtId or DSpId; a market with null or empty Odds counts as not
    /// missing and passes the filter.
    /// </summary>
    private static bool AnyOddsAreMissingDgsData(Market market) {
        return market.Odds?.Any(odd => odd.DGtId == null || odd.DSpId == null) == true;
    }

    /// <summary>
    /// Serializes a copy with odd back-references removed and fixture-to-event links set to null,
    /// so the serialized graph leaves those references out; serialization failures are logged at
    /// debug level instead of thrown.
    /// </summary>
    private void LogEvent(Event @event, string text) {
        Event eventToLog = @event with { Markets = @event.Markets?.Select(m => m with { Odds = m.Odds?.Select(o => o.RemoveOddRedundancyReferences()).ToList() }).ToList() };
        eventToLog.Fixtures = @event.Fixtures?.Select(f => f with { Event = null }).ToList();

        try {
            _logger.LogDebug("{text}", text);
            _logger.LogDebug("{event}", System.Text.Json.JsonSerializer.Serialize(eventToLog));
        } catch (Exception exc) {
            _logger.LogDebug("Error logging event {eventId} with text {text}. Error message: {errorMessage}", @event.Id, text, exc.Message);
        }
    }

    public Task UnsubscribeAllFromScope(NotificationGroupScope groupScope, CancellationToken cancellationToken) {
        return _basicPushNotificationReceiver.UnsubscribeAllFromScope(groupScope, cancellationToken);
    }

    public async Task DisconnectAsync(CancellationToken cancellationToken = default) {
        await _basicPushNotificationReceiver.DisconnectAsync(cancellationToken);
    }

    /// <summary>
    /// Disposes the inner receiver first, then cancels the token of the current loop; a loop
    /// waiting in Task.Delay stops at once and does not drain what is buffered.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await _basicPushNotificationReceiver.DisposeAsync();
        _cancellationTokenSource.Cancel();
        _cancellationTokenSource.Dispose();
        GC.SuppressFinalize(this);
    }
}
