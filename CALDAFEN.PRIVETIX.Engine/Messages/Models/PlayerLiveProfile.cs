namespace CALDAFEN.PRIVETIX.Engine.Messages.Models;

/// <summary>
/// Live settings of a player.
/// </summary>
public class PlayerLiveProfile
{
    /// <summary>
    /// Primary key of the player live profile.
    /// </summary>
    public int IdPlayer { get; set; }

    /// <summary>
    /// Maximum value in negative that the odd can have.
    /// </summary>

    public int MaxMLNegative { get; set; } = -5000;
    /// <summary>
    /// Upper bound for positive odds. It sits beside MaxMLNegative, which defaults to -5000.
    /// </summary>
    public int MaxMLPositive { get; set; } = 1000;
    /// <summary>
    /// Delay in seconds for confirmation of odd to show to the better.
    /// </summary>
    public int Delay { get; set; } = 5;
    /// <summary>
    /// The straight and parlay wager bounds below default to a range of 5 to 200.
    /// </summary>
    public decimal StraightMinWager { get; set; } = 5m;
    public decimal StraightMaxWager { get; set; } = 200m;
    public decimal ParlayMinWager { get; set; } = 5m;
    public decimal ParlayMaxWager { get; set; } = 200m;

    /// <summary>
    /// Max payout that the bet can have related to the odd selected
    /// Example: bet max 200, with odd 2.00, the payout will be 400
    /// </summary>
    public decimal ParlayMaxPayOutByOdds { get; set; } = 2m;
    /// <summary>
    /// Absolute parlay payout cap. It is separate from ParlayMaxPayOutByOdds.
    /// </summary>
    public int ParlayMaxPayOut { get; set; } = 10000;
    public bool EnableLive { get; set; } = true;
    public bool EnableParlay { get; set; } = true;
    public bool AcceptAtMaxOdds { get; set; } = true;
    /// <summary>
    /// Stored as a single string and empty by default.
    /// </summary>
    public string BlockedSports { get; set; } = string.Empty;
}
