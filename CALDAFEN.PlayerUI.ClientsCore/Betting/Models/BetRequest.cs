/*
 * Groups bets sent together under one request id, with Placed and Accepted flags, a free-form
 * state string and optional error messages.
 */
using System.Diagnostics.CodeAnalysis;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Enums;
using CALDAFEN.PlayerUI.SDK.DTO.Types;
using CALDAFEN.Wagering.BetCalculation.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Models;

public class BetRequest
{
    public required List<Bet> BetsPlaced { get; set; }
    public Guid RequestId { get; set; }
    public bool Placed { get; set; }

    public bool Accepted { get; set; }

    public string? CurrentState { get; set; }
    public string[]? Errors { get; set; }
}
