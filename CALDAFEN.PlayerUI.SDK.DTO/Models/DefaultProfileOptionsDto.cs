/*
 * Pairs a profile and its wager types, both required at initialization, with wager limits.
 */
using CALDAFEN.PRIVETIX.Engine.Messages.Models;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models
{
    public record DefaultProfileOptionsDto
    {
        public required UserProfile Profile { get; set; }
        public required BetType[] WagersTypes { get; set; }

        /// <summary>
        /// The limits default to 0 through 150000 unless set.
        /// </summary>
        public decimal MinWager { get; set; } = 0;
        public decimal MaxWager { get; set; } = 150000;
    }
}
