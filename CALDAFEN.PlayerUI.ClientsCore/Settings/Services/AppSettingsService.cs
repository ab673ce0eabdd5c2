/*
 * Binds the three settings sections once, at construction, and keeps the dark mode flag in secure
 * storage. InitializeAsync turns dark mode on only when the site allows it and the stored value is
 * true. SetDarkModeAsync stores the choice and raises DarkModeStatusChanged, but does not check
 * AllowDarkMode.
 */
using Microsoft.Extensions.Configuration;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Helpers;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Models;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;

namespace CALDAFEN.PlayerUI.ClientsCore.Settings.Services;

/// <summary>
/// Settings are bound when the service is made, so they can be read before InitializeAsync.
/// </summary>
public class AppSettingsService(IConfiguration configuration, ISecureStorageService storageService) : IAppSettingsService
{
    /// <summary>
    /// ?? new() supplies the class defaults when a section is missing from configuration.
    /// </summary>
    public FeaturesSettings FeaturesSettings { get; } = configuration.GetSection("FeaturesSettings").Get<FeaturesSettings>() ?? new();
    public SiteInfoSettingsOptions SiteInfoSettings { get; } = configuration.GetSection("SiteInfoSettings").Get<SiteInfoSettingsOptions>() ?? new();
    public AppColorSettings AppColorSettings { get; } = configuration.GetSection("AppColorSettings").Get<AppColorSettings>() ?? new();

    public bool DarkModeEnabled { get; private set; }
    public event EventHandler<bool> DarkModeStatusChanged = delegate { };

    public async Task InitializeAsync()
    {
        DarkModeEnabled = AppColorSettings.AllowDarkMode && await storageService.GetValueAsync<bool>(Constants.DARK_MODE_STORAGEKEY);
    }

    public async Task SetDarkModeAsync(bool enabled)
    {
        DarkModeEnabled = enabled;
        await storageService.SetValueAsync(Constants.DARK_MODE_STORAGEKEY, enabled);
        // The event is raised only after the write finishes. If the write throws, DarkModeEnabled
        // has already changed but no event is raised.
        DarkModeStatusChanged.Invoke(this, enabled);
    }
}
