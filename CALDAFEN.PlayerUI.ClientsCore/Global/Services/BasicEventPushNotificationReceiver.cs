using AutoMapper;
using Microsoft.Extensions.Logging;
using CALDAFEN.PlayerUI.ClientsCore.Events.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using dtos = CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Global.Services;

/// <summary>
/// A specialized push notification receiver for handling basic event notifications.
/// </summary>
/// <remarks>
/// You should resolve it from DI by the registered key. 
/// Example: An attribute in the service constructor for constructor injection.
/// The key example: <code>[FromKeyedServices(BasicEventPushNotificationReceiver.ServiceKey)]</code>
/// </remarks>
/// <param name="hubFactory"></param>
/// <param name="mapper"></param>
/// <param name="cache"></param>
/// <param name="logger"></param>
public class BasicEventPushNotificationReceiver(
    IHubFactory<dtos.Event> hubFactory,
    IMapper mapper,
    ICache<uint, Event> cache,
    ILogger<PushNotificationReceiverBase<Event, dtos.Event>> logger)
    : PushNotificationReceiverBase<Event, dtos.Event>(hubFactory, mapper, logger)
{
    /// <summary>
    /// The service key for registration in the DI.
    /// </summary>
    public const string ServiceKey = "basic-event-receiver";
    
    private readonly ICache<uint, Event> _cache = cache;

    /// <summary>
    /// Only live events, or events already in the cache, raise a notification. All other updates
    /// are dropped here.
    /// </summary>
    private protected override bool CanTriggerEvent(dtos.Event notificationModel)
    {
        return notificationModel.IsLive || _cache.ContainsKey(notificationModel.Id);
    }

    private protected override Task<Event?> NotificationTransformation(dtos.Event notificationModel)
    {
        // This step only maps the update. It does no merging with cached data.
        return Task.FromResult(_mapper.Map<Event?>(notificationModel));
    }
}
