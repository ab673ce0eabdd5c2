/*
 * Parlay bet whose constructor sets the wager type to Reverse, carrying two combination counts.
 */
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public record RoundRobinBet : ParlayBet
{
    public RoundRobinBet()
    {
        WagerType = CWagerType.Reverse;
    }
    
    public int RoundRobinCombinations { get; set; }
    
    public int RoundRobinCombinationsPossible { get; set; }
}
