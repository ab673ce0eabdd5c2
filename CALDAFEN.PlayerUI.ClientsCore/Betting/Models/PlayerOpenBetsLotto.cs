/*
 * Pairs a list of open lotto bets with a Total count; the list starts empty.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public record PlayerOpenBetsLotto
{ 
    public int Total { get; set; }
    
    public List<OpenBet> OpenBetsLotto { get; set; } = [];
} 
