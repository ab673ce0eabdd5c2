/*
 * Contract for submitting bets and tracking each submission as a BetRequest keyed by Guid. This
 * includes bets held pending confirmation. Events fire when a request is created or changes, when
 * pending items change, and when bets are placed.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
public interface IBettingService 
{
    Task<bool> PlaceBetsAsync(List<Bet> bets);
    Task<IEnumerable<BetRequest>> GetActiveBetRequestsAsync();
    Task<BetRequest?> GetBetRequestStateAsync(Guid requestId);
    List<Bet> GetPendingForConfirmation();
    bool ExistPendingForConfirmationBet(Guid transactionId);
    /// <summary>
    /// This method and PullBetRequest both return a nullable BetRequest, so callers must handle
    /// null.
    /// </summary>
    BetRequest? RemovePendingForConfirmationBet(Guid transactionId);
    bool DisplayPendingForConfirmation { get; }
    void AllowDisplayPendingForConfirmation();
    BetRequest? PullBetRequest(Guid transactionId);
    void ClearBetRequests();
    /// <summary>
    /// The player's bet types by wager type id.
    /// </summary>
    Task<Dictionary<int, BetMap>> GetBetMapsAsync(CancellationToken cancellationToken = default);
    event EventHandler<Guid> BetRequestStateCreated;
    event EventHandler<Guid> BetRequestStateChanged;
    event EventHandler PendingForConfirmationChanged;
    event EventHandler<Guid[]> BetsPlaced;
}
