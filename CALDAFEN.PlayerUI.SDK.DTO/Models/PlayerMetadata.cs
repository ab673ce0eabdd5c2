/*
 * A player's profile as one record: identity and agent, display and line preferences, wager
 * bounds, and collections of per-type limits and settings built from the profile models. The
 * collections start empty rather than null, and LineProfile alone may be null.
 */
using CALDAFEN.PRIVETIX.Engine.Messages.Models;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models;

public record PlayerMetadata
{
    public int PlayerId { get; set; }
    public int AgentId { get; set; }
    public string PlayerName { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string LastName { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public int TimeZoneId { get; set; }
    public int LineTypeId { get; set; }
    public string LineType { get; set; } = string.Empty;
    public string Currency { get; set; } = string.Empty;
    public string Language { get; set; } = string.Empty;
    public decimal MaxWager { get; set; }
    public decimal MinWager { get; set; }
    public bool UseDecimals { get; set; }
    public bool RoundType { get; set; }
    public bool BuyPointsInPeriods { get; set; }
    /// <summary>
    /// LineStyle is a non-nullable char, so it holds '\0' when no value is given. MLBLine is
    /// nullable and stays null.
    /// </summary>
    public char LineStyle { get; set; }
    public char? MLBLine { get; set; }
    public bool UseTrueOdds { get; set; }
    public bool PlTrueOddsOption { get; set; }
    public decimal AmountPerUnit { get; set; }
    public UserProfile? LineProfile { get; set; }
    public BetType[] BetType { get; set; } = [];
    public GameTypeLimits[] GameTypesLimits { get; set; } = [];
    public PlayerProfileStraightLimit[] PlayerProfileStraightLimit { get; set; } = [];
    public PlayerProfileGameType[] PlayerProfileGameType { get; set; } = [];
    public List<PlayerProfileParlayBasicSport> PlayerProfileParlayBasicSport { get; set; } = [];
    public List<SportBasics> SportBasics { get; set; } = [];
}
