namespace CALDAFEN.PlayerUI.SDK.DTO.Models
{
    /// <summary>
    /// Represents a message indicating a change in a player's balance.
    /// </summary>
    [Epic(EpicName = "Models")]
    public record class BalanceChangeMessage
    {
        /// <summary>
        /// Gets or sets the unique identifier for the player.
        /// </summary>
        public int PlayerId { get; set; }
    }
}
