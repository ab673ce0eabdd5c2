using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models
{
    /// <summary>
    /// Represents the state of a bet, including player and transaction details.
    /// </summary>
    [Epic(EpicName = "Models")]
    public record class BetState
    {
        /// <summary>
        /// Gets or sets the player ID associated with the bet.
        /// </summary>
        public int IdPlayer { get; set; }

        /// <summary>
        /// Gets or sets the transaction ID for the bet.
        /// </summary>
        public required string IdTransaction { get; set; }

        /// <summary>
        /// Gets or sets the current state of the wager.
        /// </summary>
        public WagerState WagerState { get; set; }

        /// <summary>
        /// Gets or sets the origin of the bet.
        /// </summary>
        public string? Origin { get; set; }

        /// <summary>
        /// Gets or sets the error message associated with the bet, if any.
        /// </summary>
        public string? ErrorMessage { get; set; }
    }
}
