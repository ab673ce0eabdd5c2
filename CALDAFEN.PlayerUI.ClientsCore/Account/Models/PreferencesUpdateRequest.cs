/*
 * Carries a player's chosen time zone, line style and language id for an update.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models;

public record PreferencesUpdateRequest
{
    public int PlayerId { get; set; }
    public int TimeZoneId { get; set; }
    public char LineStyle { get; set; }
    public int LanguageId { get; set; }
}
