/*
 * Holds one theme palette as bound from configuration. Every colour defaults to an empty string,
 * so a palette or a single value missing from configuration comes through as empty text rather
 * than null. AppColorSettings keeps one palette for light mode and an optional one for dark mode.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

/// <summary>
/// CSS colours for the theme palette.
/// </summary>
public class PaletteSettings
{
    /// <summary>
    /// Values are used as given; nothing here checks that a string is a valid CSS colour.
    /// </summary>
    public string Primary { get; set; } = "";
    public string PrimaryLighten { get; set; } = "";
    public string Background { get; set; } = "";
    public string Secondary { get; set; } = "";
    public string SecondaryLighten { get; set; } = "";
    public string Tertiary { get; set; } = "";
    public string TextPrimary { get; set; } = "";
    public string PrimaryContrastText { get; set; } = "";
    public string TextSecondary { get; set; } = "";
    public string TertiaryContrastText { get; set; } = "";
    public string TextDisabled { get; set; } = "";
    public string AppbarBackground { get; set; } = "";
    public string AppbarText { get; set; } = "";
    public string ActionDisabled { get; set; } = "";
    public string ActionDisabledBackground { get; set; } = "";
    public string Warning { get; set; } = "";
    public string Divider { get; set; } = "";
    public string Info { get; set; } = "";
    public string Success { get; set; } = "";
    public string BackgroundGrey { get; set; } = "";
    public string DrawerBackground { get; set; } = "";
    public string DrawerText { get; set; } = "";
}
