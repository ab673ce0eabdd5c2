/*
 * Keeps a list of pushed odds and lets callers push, pull or clear them, each with optional event
 * raising, and fetches an updated Odd asynchronously. Events report each push, each pull,
 * clearing, and changes.
 */
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;

public interface IOddMovementService
{
    List<Odd> PushedOdds { get; }
    void NotifyChange();
    bool AcceptOddMovements { get; set; }
    bool PushOdd(Odd odd, bool triggerEvent = true);
    bool PullOdd(Odd odd, bool triggerEvent = true);
    bool PullAllOdds(bool triggerEvent = true);
    bool IsOddPushed(Odd odd);
    Task<Odd?> GetOddUpdateAsync(Odd currentOdd);

    event EventHandler<Odd>? OddPushed;
    event EventHandler<Odd>? OddPulled;
    event EventHandler? OddsCleared;
    event EventHandler<Odd[]>? OddsChanged;
    event EventHandler PushedOddsUpdated;
}
