namespace CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

public class NavbarLink
{
    /// <summary>
    /// A localization key; shown as it is when no text exists for it.
    /// </summary>
    public string Title { get; set; } = "";
    public string Url { get; set; } = "";
}
