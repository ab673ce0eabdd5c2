/*
 * Provides open straight bets: OpenBets is only a settable holder, and GetOpenBetsAsync returns a
 * completed task with a new empty list on every call.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Providers;

/// <inheritdoc/>
public class OpenBetsProvider : IOpenBetsProvider
{
    /// <inheritdoc/>
    public List<StraightBet>? OpenBets { get; set; }
    
    /// <inheritdoc/>
    public Task<List<StraightBet>> GetOpenBetsAsync()
    {
        return Task.FromResult(new List<StraightBet>());
    }

    /// <inheritdoc/>
    public void Dispose()
    {
        GC.SuppressFinalize(this);
    }
}
