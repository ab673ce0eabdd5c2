/*
 * One message for the player, with its id and a close-option flag.
 */
namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record PlayerMessage
{
    public int IdPlayerMessage { get; set; }
    public string Message { get; set; } = string.Empty;
    public bool UseCloseOption { get; set; }
}
