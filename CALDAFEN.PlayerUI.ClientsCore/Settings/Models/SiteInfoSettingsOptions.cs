/*
 * Site identity and links, bound from the SiteInfoSettings section by AppSettingsService. The
 * nullable URLs stay null when they are not configured, arrays default to empty, and missing
 * strings become empty.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Settings.Models;

public class SiteInfoSettingsOptions
{
    public string SiteName { get; set; } = "";
    public bool DisplayHomePageAsMainGames { get; set; }
    public string[] ContactPhone { get; set; } = [];
    public SocialMediaLink[] SocialMediaLinks { get; set; } = [];
    public string? AgentSiteUrl { get; set; }
    public string? PromotionsURL { get; set; }
    public string DisclaimerBaseKey { get; set; } = "";
    public string? ExtraRulesUrl { get; set; }
    public string? ExtraRulesTitle { get; set; }
    public string? ExtraContentBaseUrl { get; set; }
}
