/*
 * Wraps one slip's valid-bets provider, chosen by the Scope type, together with the shared
 * wagering flow. Bets, counts and totals are read fresh from the provider on every call. Placing
 * bets hands the provider to the flow container. The provider's change event is raised again
 * without its bet list. Totals switch to the bet calculator when every bet is an IfBet. Dispose
 * removes the provider handler, so call it when the slip goes away.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Extensions;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services;

/// <summary>
/// The place-bets part of one slip: its valid bets, their totals, and posting them through the
/// wagering flow.
/// </summary>
public class BettingManager<Scope> : IBettingManager<Scope> where Scope : IBetManagementService
{
    private readonly IValidBetsProvider<Scope> _validBetsProvider;
    private readonly IWageringFlowStateContainer _wageringFlowState;
    private readonly IBetCalculator _betCalculator;
    private readonly IUserService _userService;

    public event EventHandler ValidBetsChanged = delegate { };

    /// <summary>
    /// True only when Scope is exactly IBetslipFillOpenService, because the check compares types
    /// for equality rather than testing assignability.
    /// </summary>
    public bool IsFillOpen => typeof(Scope) == typeof(IBetslipFillOpenService);

    public BettingManager(IValidBetsProvider<Scope> validBetsProvider, IWageringFlowStateContainer wageringFlowState,
        IBetCalculator betCalculator, IUserService userService)
    {
        _validBetsProvider = validBetsProvider;
        _wageringFlowState = wageringFlowState;
        _betCalculator = betCalculator;
        _userService = userService;
        // The provider now holds a delegate to this instance, which keeps it reachable until
        // Dispose removes the handler.
        _validBetsProvider.ValidBetsChanged += ValidBetsProvider_ValidBetsChanged;
    }

    private void ValidBetsProvider_ValidBetsChanged(object? sender, List<Bet> bets) => ValidBetsChanged(this, EventArgs.Empty);

    public List<Bet> GetBets() => _validBetsProvider.GetValidBets();

    public Task DoBetAsync() => _wageringFlowState.PostValidBetsAsync(_validBetsProvider);

    /// <summary>
    /// False while a post is in progress, so a second click cannot start a second wager. It is also
    /// false on an empty slip or for a visitor who has not signed in.
    /// </summary>
    public Task<bool> CanBetAsync() =>
        Task.FromResult(_userService.IsAuthenticated && !_wageringFlowState.IsCurrentlyWagering && GetBets().Count > 0);

    /// <summary>
    /// An if-bet or reverse chain risks what its calculation says, not the sum of its legs.
    /// </summary>
    public Task<decimal?> GetTotalWagerAsync()
    {
        var bets = GetBets();
        return Task.FromResult(IsIfBetChain(bets) ? _betCalculator.GetTotalRisk(bets.Cast<IfBet>().ToList()) : bets.GetTotalWager());
    }

    public Task<decimal?> GetTotalToWinAsync()
    {
        var bets = GetBets();
        return Task.FromResult(IsIfBetChain(bets) ? _betCalculator.GetTotalToWin(bets.Cast<IfBet>().ToList()) : bets.GetTotalToWin());
    }

    public Task<int> GetValidBetsCountAsync() => Task.FromResult(GetBets().Count);

    private static bool IsIfBetChain(List<Bet> bets) => bets.Count > 0 && bets.TrueForAll(bet => bet is IfBet);

    public void Dispose()
    {
        _validBetsProvider.ValidBetsChanged -= ValidBetsProvider_ValidBetsChanged;
        GC.SuppressFinalize(this);
    }
}
