using Microsoft.Extensions.Localization;

namespace CALDAFEN.PlayerUI.ClientsCore.Localization.Resources;

public static class MessagesCultureHelpers
{
    public static string GetSportSlugIconClass(string slug) => $"sport-icon sport-icon-{slug}";

    /// <summary>
    /// The sport's name in the current culture; an unknown slug is shown as it is.
    /// </summary>
    public static string GetSportSlugValue(IStringLocalizer<Messages> localizer, string slug)
    {
        var name = localizer["Sport_" + slug];
        return name.ResourceNotFound ? slug : name.Value;
    }

    public static string GetAgentsLinkTitle(IStringLocalizer<Messages> localizer) => localizer[Messages.NavigationItem_Agents];

    public static string GetPromotionsLinkTitle(IStringLocalizer<Messages> localizer) => localizer[Messages.NavigationItem_Promotions];
}
