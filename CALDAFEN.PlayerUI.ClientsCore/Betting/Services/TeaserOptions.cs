/*
 * Teaser settings: which sports are allowed and the maximum pick count.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Betting.Services;

public record TeaserOptions
{
    public string[] AllowedSports { get; set; } = null!;
    public int MaxPickCount { get; set; }
}
