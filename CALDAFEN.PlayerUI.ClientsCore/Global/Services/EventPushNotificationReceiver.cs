using AutoMapper;

using Microsoft.Extensions.Logging;

using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Global.Services;
/// <summary>
/// Implementation of <see cref="IPushNotificationReceiver{Event}"/> via SignalR.
/// </summary>
public class EventPushNotificationReceiver(
    IHubFactory<SDK.DTO.Models.Event> hubFactory,
    IMapper mapper,
    ILogger<PushNotificationReceiverBase<Event, SDK.DTO.Models.Event>> logger,
    ICache<uint, Event> cache,
    IOddVariationCalculator variationCalculator,
    IEventService eventService
    ) : PushNotificationReceiverBase<Event, SDK.DTO.Models.Event>(hubFactory, mapper, logger) {
    /// <summary>
    /// Unlike the enqueued receiver, this one never loads events; notifications for events that are
    /// not cached are discarded.
    /// </summary>
    private readonly ICache<uint, Event> _cache = cache;
    private readonly IOddVariationCalculator _variationCalculator = variationCalculator;
    private readonly IEventService _eventService = eventService;

    /// <summary>
    /// Checks if the event is within cache, discarding it otherwise (no new events will be added).
    /// </summary>
    /// <param name="notificationModel">SignalR model defining the event.</param>
    /// <returns>
    /// <see langword="true"/> if <paramref name="notificationModel"/> is present within cache.
    /// </returns>
    private protected override bool CanTriggerEvent(SDK.DTO.Models.Event notificationModel) {
        return _cache.ContainsKey(notificationModel.Id);
    }

    /// <summary>
    /// Transforms a SignalR DTO model into a client's model and then merges it into
    /// its cached counterpart, producing a single, complete view. Ensures data integrity
    /// by preserving the most relevant attributes and mappings from the cache.
    /// </summary>
    /// <param name="notificationModel">The SignalR <see cref="SDK.DTO.Models.Event"/> model to be transformed.</param>
    /// <returns>
    /// The merged <see cref="Event"/> model, combining the latest changes from the SignalR model
    /// with any relevant details preserved from the cached event.
    /// Returns <c>null</c> if the transformation or merging process fails.
    /// </returns>
    private protected override async Task<Event?> NotificationTransformation(SDK.DTO.Models.Event notificationModel) {
        var notificationEvent = _mapper.Map<Event>(notificationModel);

        // Indexed without a check, relying on CanTriggerEvent having confirmed that the id is in
        // the cache.
        var cachedEvent = _cache[notificationEvent.Id];
        var cachedWithoutMarkets = cachedEvent with { Markets = [] };

        /* notificationEvent has the basic details. To have the complete market/odd/fixture/competitors data:
           1. Merge basic event data with only CACHED markets to which it is applicable
              (fill their competitors/odds/fixture/markets collections).
           2. Merge event with fresh data from routing; merge both events so the latest data is prioritized.
        */
        cachedWithoutMarkets.Merge(notificationEvent);
        cachedWithoutMarkets.FillOddDetails(cachedEvent.Markets);

        // The check is skipped when the notification has no fixtures (null), and it applies only
        // when fixtures are present and none of them is live.
        if (notificationModel.Fixtures?.Any(fixture => fixture.IsLive) == false) {
            // Any single market with incomplete odd data discards the whole event, not just that
            // market.
            if (cachedWithoutMarkets.Markets?.Any(CheckIfOddsDgsDataIsMissing()) == true) {
                _logger.LogInformation("Discarded event due to not have dgs data.");
                return null;
            }
        }

        try {
            Event transformedEvent = await _eventService.ApplyTransformationAsync(cachedWithoutMarkets);
            // The cached instance is merged in place and stored again, so holders of that
            // reference see the update.
            cachedEvent.Merge(transformedEvent);
            _cache[transformedEvent.Id] = cachedEvent;
            return cachedEvent;
        } catch (Exception ex) {
            _logger.LogError("Error while transforming the event notification. Error message: {errorMessage}", ex.Message);
            return null;
        }
    }

    private static Func<Market, bool> CheckIfOddsDgsDataIsMissing() {
        return market => market.Odds?.Any(odd => odd.DGtId == null || odd.DSpId == null) == true;
    }
}
