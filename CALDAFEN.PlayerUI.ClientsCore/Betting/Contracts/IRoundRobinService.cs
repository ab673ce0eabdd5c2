/*
 * Declares a service that collects odds in RoundRobinOdds. It can hold one main ParlayBet beside a
 * list of RoundRobinBet entries, and it exposes read-only flags that report capacity, live betting
 * and whether a round robin can be built.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;

public interface IRoundRobinService : IBetManagementService
{	
    List<Odd> RoundRobinOdds { get; set; }
    ParlayBet? MainParlay { get; set; }
    List<RoundRobinBet> RoundRobinBets { get; set; }
    event EventHandler<List<Odd>>? RoundRobinOddsChanged;
    bool AddRoundRobinItem(Odd odd);
    bool RemoveRoundRobinItem(Odd odd);
    bool SelectBuyPoints();
    public void NotifyChange();
    public bool CanRoundRobin { get; }
    bool AllOddsIncluded { get; }
    bool MaxCapacity { get; }
    bool IsLiveBetting { get; }
    /// <summary>
    /// The result pairs a bool with a string, so a caller gets a text value along with the
    /// yes-or-no answer.
    /// </summary>
    ValueResult<bool, string> CanBeAdded(Odd odd);
}
