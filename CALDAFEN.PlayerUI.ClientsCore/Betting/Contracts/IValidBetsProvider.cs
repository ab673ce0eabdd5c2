/*
 * Declares a source of valid bets, typed by the bet management service it serves, with removal,
 * clearing and a change event.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;

public interface IValidBetsProvider<T> where T : IBetManagementService
{
    List<Bet> GetValidBets();
    void RemoveBets(List<Bet> bets);
    void ClearBets(bool deleteBets);

    event EventHandler<List<Bet>>? ValidBetsChanged;
}
