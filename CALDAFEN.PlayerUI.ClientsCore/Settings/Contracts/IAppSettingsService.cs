using CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Settings.Contracts;

/// <summary>
/// The site's settings from the app configuration, and the player's dark mode choice.
/// </summary>
public interface IAppSettingsService
{
    FeaturesSettings FeaturesSettings { get; }
    SiteInfoSettingsOptions SiteInfoSettings { get; }
    AppColorSettings AppColorSettings { get; }

    bool DarkModeEnabled { get; }
    event EventHandler<bool> DarkModeStatusChanged;

    /// <summary>
    /// Restores the stored dark mode choice.
    /// </summary>
    Task InitializeAsync();

    Task SetDarkModeAsync(bool enabled);
}
