/*
 * A straight bet extended with an IfBetType and its picks, which start as an empty list.
 */
using System.Diagnostics.CodeAnalysis;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Enums;
using CALDAFEN.Wagering.BetCalculation.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public record IfBet : StraightBet
{
    public IfBetType Type { get; set; }
    public List<Pick> Picks { get; set; } = [];
}
