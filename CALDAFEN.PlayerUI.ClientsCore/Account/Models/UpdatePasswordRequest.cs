/*
 * Carries one player's password change; the three password strings start empty rather than null.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models;

public record UpdatePasswordRequest
{
    public int PlayerId { get; set; }
    public string OldPassword { get; set; } = string.Empty;
    public string NewPassword { get; set; } = string.Empty;
    public string ConfirmPassword { get; set; } = string.Empty;
}
