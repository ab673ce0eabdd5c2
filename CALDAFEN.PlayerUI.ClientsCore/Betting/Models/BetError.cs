/*
 * Error state handed to a bet; BetCalculationResult.AddError fills each field from a
 * BetCalculationError.
 */
using System.Diagnostics.CodeAnalysis;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Enums;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public record BetError
{
    public required string ErrorCode { get; set; }
    public object[] ErrorParameters { get; set; } = [];
    public string? ErrorMessage { get; set; }
    public BetErrorSide Side { get; set; }
}
