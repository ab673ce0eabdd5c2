/*
 * Bet whose constructor sets the wager type to OneTeamBet.
 */
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public record StraightBet : Bet
{
    public StraightBet()
    {
        WagerType = CWagerType.OneTeamBet;
    }
}
