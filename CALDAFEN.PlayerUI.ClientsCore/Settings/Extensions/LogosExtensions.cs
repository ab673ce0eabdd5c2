/*
 * Builds a league logo URL by putting the item's slug into LeagueLogoUrlFormat. With the default
 * format, the slug "nba" gives "img/leagues/nba.svg".
 */
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Settings.Extensions;

public static class LogosExtensions
{
    public static string GetNavigationLeagueIconUrl(LogosSettings settings, NavigationItem item) =>
        string.Format(settings.LeagueLogoUrlFormat, item.Slug);
}
