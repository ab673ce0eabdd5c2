/*
 * Reports the state of one wager transaction for a player. It can carry error text, a message key
 * with parameters, and the slip that was posted.
 */
using System.Diagnostics.CodeAnalysis;
using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record WagerStateNotify
{
    public int IdPlayer { get; set; }
    /// <summary>
    /// Marked required, so every object initializer must set it or compilation fails.
    /// </summary>
    public required string IdTransaction { get; set; }
    /// <summary>
    /// If this is never assigned it holds zero, which is Received.
    /// </summary>
    public WagerState WagerState { get; set; }
    public string? Origin { get; set; }
    public string? ErrorMessage { get; set; }
    public string? ErrorMessageKey { get; set; }
    public string? ErrorMessageParams { get; set; }
    public WagerSlip? WagerPosted { get; set; }
}
