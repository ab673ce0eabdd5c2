/*
 * Handles balance-change push notifications by fetching the player's balance with the cache
 * bypassed. It writes that balance back through SetBalance and returns it as the event payload.
 * CanTriggerEvent and NotificationTransformation share one CancellationTokenSource: the first
 * cancels the current source, and the second replaces the source before each fetch. Cancellations
 * and errors are logged and turned into a null result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.Extensions.Logging;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.DTO.Models;
using PlayerBalance = CALDAFEN.PlayerUI.ClientsCore.Account.Models.PlayerBalance;

namespace CALDAFEN.PlayerUI.ClientsCore.Global.Services;

public class PlayerBalancePushNotificationReceiver : PushNotificationReceiverBase<PlayerBalance,
    BalanceChangeMessage>
{
    private readonly IPlayerBalanceService _balanceService;
    private CancellationTokenSource _tokenSource;

    public PlayerBalancePushNotificationReceiver(IHubFactory<BalanceChangeMessage> hubFactory, IMapper mapper,
        ILogger<PushNotificationReceiverBase<PlayerBalance, BalanceChangeMessage>> logger,
        IPlayerBalanceService balanceService) : base(hubFactory, mapper, logger)
    {
        _balanceService = balanceService;
        _tokenSource = new CancellationTokenSource();
    }

    //If there is a current balance request ongoing and a notification arrives, cancel and get the new balance.
    private protected override bool CanTriggerEvent(BalanceChangeMessage notificationModel)
    {
        // Example: notification A starts a fetch with source sA. When B arrives, sA is cancelled,
        // so A can end in TaskCanceledException and return null while B fetches again.
        _tokenSource.Cancel();
        return base.CanTriggerEvent(notificationModel);
    }

    private protected override async Task<PlayerBalance> NotificationTransformation(BalanceChangeMessage notificationModel)
    {
        try
        {
            // A fresh source is needed because a cancelled one cannot be reset and would stop the
            // new request at once.
            _tokenSource = new CancellationTokenSource();
            var playerBalance = await _balanceService.GetBalanceAsync(notificationModel.PlayerId, bypassCache: true, _tokenSource.Token);

            if (playerBalance is not null)
            {
                // Only a non-null balance is stored, but null is still returned.
                _balanceService.SetBalance(playerBalance);
            }

            return playerBalance;
        }
        catch (TaskCanceledException)
        {
            _logger.LogWarning("The current balance update has been cancelled as a new notification has arrived.");
            return null;
        }
        catch (Exception e)
        {
            _logger.LogError("Error while trying to update the balance from notification for player: {playerId}. Error message: {errorMessage}", 
                notificationModel.PlayerId,
                e.Message
                );
            return null;
        }

    }
}
