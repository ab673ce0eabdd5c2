/*
 * A bet carrying an optional open bet to fill.
 */
using System.Diagnostics.CodeAnalysis;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public record FillOpenBet : Bet
{
    public OpenBet? BetToFill { get; set; }
}
