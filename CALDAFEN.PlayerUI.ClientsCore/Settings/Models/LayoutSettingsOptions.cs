/*
 * Extra navbar links that a site adds; null means there are none.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

public class LayoutSettingsOptions
{
    public NavbarLink[]? ExtraNavbarLinks { get; set; }
}
