using System.Globalization;

namespace CALDAFEN.PlayerUI.ClientsCore.Localization.Services;

/// <summary>
/// Switches the app's culture; components re-render on CultureChanged. Texts of a culture other than
/// the one the app started in need a reload: Blazor loads satellite resources only at start.
/// </summary>
public static class LocalizationManager
{
    public static event EventHandler<CultureInfo>? CultureChanged;

    public static bool SetCulture(string cultureName)
    {
        var culture = CultureInfo.GetCultureInfo(cultureName);
        if (Equals(CultureInfo.CurrentUICulture, culture))
            return false;

        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = culture;
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = culture;
        CultureChanged?.Invoke(null, culture);
        return true;
    }
}
