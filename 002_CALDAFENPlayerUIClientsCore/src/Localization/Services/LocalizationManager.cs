using System.Globalization;

namespace CALDAFEN.PlayerUI.ClientsCore.Localization.Services;

/// <summary>
/// Switches the app's culture; components re-render on CultureChanged.
/// </summary>
public static class LocalizationManager
{
    public static event EventHandler<CultureInfo>? CultureChanged;

    public static void SetCulture(string cultureName)
    {
        var culture = CultureInfo.GetCultureInfo(cultureName);
        if (Equals(CultureInfo.CurrentUICulture, culture))
            return;

        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = culture;
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = culture;
        CultureChanged?.Invoke(null, culture);
    }
}
