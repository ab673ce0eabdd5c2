/*
 * A bet tied to a wager id; FillWagerType hides any inherited member and simply reads and writes
 * the base WagerType.
 */
using System.Diagnostics.CodeAnalysis;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public record FillSpotBet : Bet
{
    public int IdWager { get; set; }
    public new CWagerType FillWagerType
    {
        get => WagerType;
        set => WagerType = value;
    }
}
