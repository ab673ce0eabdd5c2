namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models;

/// <summary>
/// One sport's basic-parlay flag. A SportId that is missing from the JSON stays null, and
/// BasicSport then defaults to false.
/// </summary>
[Serializable]
public record PlayerProfileParlayBasicSport
{
    /// <summary>
    /// Gets or sets the unique identifier for the sport associated with the player's profile.
    /// </summary>
    public string? SportId { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the sport is basic.
    /// </summary>
    public bool BasicSport { get; set; }
}
