/*
 * Specializes the shared push-notification receiver for arrays of wager-state notifications. It
 * passes the hub factory, mapper and logger to the base class and adds no behavior of its own.
 */
using AutoMapper;
using Microsoft.Extensions.Logging;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Global.Services;

public class
    WageringPushNotificationReceiver : PushNotificationReceiverBase<WagerStateNotify[], WagerStateNotify[]>
{
    public WageringPushNotificationReceiver(IHubFactory<WagerStateNotify[]> hubFactory, IMapper mapper,
        ILogger<PushNotificationReceiverBase<WagerStateNotify[], WagerStateNotify[]>> logger) : base(hubFactory, mapper,
        logger)
    {
    }
}
