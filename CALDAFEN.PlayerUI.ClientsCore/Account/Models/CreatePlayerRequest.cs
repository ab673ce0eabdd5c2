namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models;

/// <summary>
/// Sign-up request as the client fills it (same members as the SDK request).
/// </summary>
public record CreatePlayerRequest : SDK.DTO.Models.CreatePlayerRequest;
