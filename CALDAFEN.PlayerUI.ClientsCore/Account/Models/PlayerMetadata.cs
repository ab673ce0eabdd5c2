/*
 * Carries a player's account settings, wager bounds and per-sport limit collections as one mutable
 * record; creators must set every required member in the object initializer.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models;

/// <summary>
/// Record equality compares members by value, but array and list members compare by reference, so
/// copies holding separate arrays with equal contents are unequal.
/// </summary>
public record PlayerMetadata
{
    public int PlayerId { get; set; }

    public int AgentId { get; set; }

    public required string PlayerName { get; set; }

    public required string Name { get; set; }

    public required string LastName { get; set; }

    public required string Title { get; set; }

    public int TimeZoneId { get; set; }

    public int LineTypeId { get; set; }

    public required string LineType { get; set; }

    public required string Currency { get; set; }

    public required string Language { get; set; }

    public decimal MaxWager { get; set; }

    public decimal MinWager { get; set; }

    public bool UseDecimals { get; set; }

    public bool RoundType { get; set; }

    public bool BuyPointsInPeriods { get; set; }

    public required char LineStyle { get; set; }

    /// <summary>
    /// Unlike LineStyle, this need not be supplied and stays null when unset.
    /// </summary>
    public char? MLBLine { get; set; }

    public bool UseTrueOdds { get; set; }

    public bool PlTrueOddsOption { get; set; }

    public decimal AmountPerUnit { get; set; }

    public required CALDAFEN.PRIVETIX.Engine.Messages.Models.UserProfile LineProfile { get; set; }

    public required BetType[] BetType { get; set; }

    public required GameTypeLimits[] GameTypesLimits { get; set; }

    public required PlayerProfileStraightLimit[] PlayerProfileStraightLimit { get; set; }

    public required PlayerProfileGameType[] PlayerProfileGameType { get; set; }

    /// <summary>
    /// Neither required nor initialized, so it is null unless assigned; check before iterating.
    /// </summary>
    public List<PlayerProfileParlayBasicSport> PlayerProfileParlayBasicSport { get; set; }

    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<SportBasics> SportBasics { get; set; } = new List<SportBasics>();
}
