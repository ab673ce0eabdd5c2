/*
 * Declares shared wagering state. It connects a wagering hub, reports connection and disconnection
 * through events, posts valid bets taken from any IValidBetsProvider, and exposes flags for the
 * connection and for a wager in progress.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;

public interface IWageringFlowStateContainer
{
    event EventHandler WageringHubConnected;
    event EventHandler WageringHubDisconnected;

    Task<bool> ConnectWageringHubAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// The generic argument is inferred from the provider passed in, so callers need not name the
    /// service type.
    /// </summary>
    Task PostValidBetsAsync<TManagementService>(IValidBetsProvider<TManagementService> validBetsProvider) where TManagementService : IBetManagementService;
    void ClearState();
    void RemoveBetsAndClearState(List<Bet> bets);

    // FlowState properties
    bool IsWageringHubConnected { get; }
    bool IsCurrentlyWagering { get; }
}
