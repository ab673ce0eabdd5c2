using Microsoft.Extensions.Options;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services;

/// <summary>
/// Wagering hub connection and the one wager in progress: posts the valid bets of a slip and keeps
/// that slip's provider until the hub reports on the bets (see WageringNotificationProvider).
/// </summary>
public class WageringFlowStateContainer : IWageringFlowStateContainer
{
    private readonly IPushNotificationReceiver<WagerStateNotify[]> _wageringReceiver;
    private readonly IBettingService _bettingService;
    private readonly WageringFlowSettings _settings;
    private Action<List<Bet>>? _removeBets;
    private int _posts;

    public event EventHandler WageringHubConnected = delegate { };
    public event EventHandler WageringHubDisconnected = delegate { };

    public bool IsWageringHubConnected => _wageringReceiver.IsConnected;
    public bool IsCurrentlyWagering { get; private set; }

    public WageringFlowStateContainer(IPushNotificationReceiver<WagerStateNotify[]> wageringReceiver, IBettingService bettingService,
        IOptions<WageringFlowSettings> settings)
    {
        _wageringReceiver = wageringReceiver;
        _bettingService = bettingService;
        _settings = settings.Value;
        _wageringReceiver.HubConnectionClosed += (_, e) => WageringHubDisconnected(this, e);
    }

    public async Task<bool> ConnectWageringHubAsync(CancellationToken cancellationToken = default)
    {
        var connected = await _wageringReceiver.ConnectAsync(cancellationToken);
        if (connected)
        {
            WageringHubConnected(this, EventArgs.Empty);
        }
        return connected;
    }

    public async Task PostValidBetsAsync<TManagementService>(IValidBetsProvider<TManagementService> validBetsProvider)
        where TManagementService : IBetManagementService
    {
        List<Bet> bets = [.. validBetsProvider.GetValidBets()];
        if (IsCurrentlyWagering || bets.Count == 0)
        {
            return;
        }
        IsCurrentlyWagering = true;
        _removeBets = validBetsProvider.RemoveBets;
        var post = ++_posts;
        try
        {
            if (!await _bettingService.PlaceBetsAsync(bets))
            {
                ClearState();
                return;
            }
        }
        catch
        {
            ClearState();
            throw;
        }
        if (_settings.PendingForConfirmationTimerDueTime > 0)
        {
            _ = ShowPendingForConfirmationAsync(post, bets);
        }
    }

    /// <summary>
    /// Bets the hub has not reported on within the due time leave the slip, which is free for the
    /// next wager, and are shown as pending confirmation until the report comes.
    /// </summary>
    private async Task ShowPendingForConfirmationAsync(int post, List<Bet> bets)
    {
        await Task.Delay(_settings.PendingForConfirmationTimerDueTime);
        if (post == _posts && IsCurrentlyWagering && _bettingService.GetPendingForConfirmation().Count > 0)
        {
            _bettingService.AllowDisplayPendingForConfirmation();
            RemoveBetsAndClearState(bets);
        }
    }

    public void ClearState()
    {
        IsCurrentlyWagering = false;
        _removeBets = null;
    }

    public void RemoveBetsAndClearState(List<Bet> bets)
    {
        _removeBets?.Invoke(bets);
        ClearState();
    }
}
