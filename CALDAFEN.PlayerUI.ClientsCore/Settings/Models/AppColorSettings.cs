/*
 * Holds the theme palettes. AppSettingsService restores a stored dark mode choice only when
 * AllowDarkMode is set.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

public class AppColorSettings
{
    public bool AllowDarkMode { get; set; }
    public PaletteSettings LightPalette { get; set; } = new();
    public PaletteSettings? DarkPalette { get; set; }
}
