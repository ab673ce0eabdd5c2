/*
 * Disposable contract exposing open straight bets as a list and as an async fetch.
 */
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
public interface IOpenBetsProvider : IDisposable 
{
    List<StraightBet> OpenBets { get; set; }
    Task<List<StraightBet>> GetOpenBetsAsync();
}
