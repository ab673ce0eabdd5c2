using CALDAFEN.PlayerUI.ClientsCore.Localization.Resources;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.LayoutComponents.Helpers;

public static class Constants
{
    /// <summary>
    /// Links every site shows in the "Others" sections.
    /// </summary>
    public static readonly NavbarLink[] OtherLinks =
    [
        new() { Title = Messages.NavigationItem_MyBets, Url = "/my-bets" },
        new() { Title = Messages.NavigationItem_Disclaimer, Url = "/disclaimer" }
    ];
}
