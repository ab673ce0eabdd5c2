namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models;

/// <summary>
/// Client copy of the SDK limits for one sport and game type (same members).
/// </summary>
public record GameTypeLimits : SDK.DTO.Models.GameTypeLimits;
