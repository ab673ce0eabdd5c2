namespace CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

public class LogosSettings
{
    /// <summary>
    /// {0} is the league's slug.
    /// </summary>
    public string LeagueLogoUrlFormat { get; set; } = "img/leagues/{0}.svg";
}
