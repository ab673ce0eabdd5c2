/*
 * Looks up a navbar link's title key in the Messages resources; a key with no text comes back as
 * the key itself.
 */
using Microsoft.Extensions.Localization;
using CALDAFEN.PlayerUI.ClientsCore.Localization.Resources;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.LayoutComponents.Extensions;

public static class LocalizationExtensions
{
    public static string GetNavigationItemTitle(IStringLocalizer<Messages> localizer, NavbarLink link) => localizer[link.Title];
}
