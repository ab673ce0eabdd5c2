namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

/// <summary>
/// Request model for updating player password
/// </summary>
public record UpdatePasswordRequest
{
    /// <summary>Gets or sets the player identifier</summary>
    public int PlayerId { get; set; }

    /// <summary>Gets or sets the current/old password (defaults to empty string)</summary>
    public string OldPassword { get; set; } = string.Empty;

    /// <summary>Gets or sets the new password (defaults to empty string)</summary>
    public string NewPassword { get; set; } = string.Empty;

    /// <summary>Gets or sets the confirmation of new password (defaults to empty string)</summary>
    public string ConfirmPassword { get; set; } = string.Empty;
}

/// <summary>
/// Request model for updating player settings
/// </summary>
public record UpdateSettingsRequest
{
    /// <summary>Gets or sets the player identifier</summary>
    public int PlayerId { get; set; }

    /// <summary>Gets or sets the timezone identifier (defaults to 0)</summary>
    public int TimeZoneId { get; set; } = 0;

    /// <summary>Gets or sets the line style</summary>
    public char LineStyle { get; set; }

    /// <summary>Gets or sets the language identifier (defaults to null)</summary>
    public int? LanguageId { get; set; }
}
