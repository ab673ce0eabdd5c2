namespace CALDAFEN.PlayerUI.SDK.DTO.Models
{
    /// <summary>
    /// Represents the details of a bet type.
    /// </summary>
    [Epic(EpicName = "Models")]
    public record class BetType
    {
        /// <summary>
        /// Gets or sets the ID for the wager type.
        /// </summary>
        public int WagerTypeId { get; set; }

        /// <summary>
        /// Gets or sets the sport ID.
        /// </summary>
        public string? SportId { get; set; }

        /// <summary>
        /// Gets or sets the number of teams in the wager.
        /// </summary>
        public int NumTeams { get; set; }

        /// <summary>
        /// Gets or sets the wager types.
        /// </summary>
        public int WagerTypes { get; set; }

        /// <summary>
        /// Indicates if free play is allowed.
        /// </summary>
        public bool FreePlay { get; set; }

        /// <summary>
        /// Gets or sets the wager description.
        /// </summary>
        public string? Description { get; set; }

        /// <summary>
        /// Gets or sets the maximum open spots.
        /// </summary>
        public int MaxOpenSpots { get; set; }

        /// <summary>
        /// Gets or sets the maximum risk allowed.
        /// </summary>
        public decimal MaxRisk { get; set; }

        /// <summary>
        /// Gets or sets the maximum payout.
        /// </summary>
        public decimal MaxPayout { get; set; }

        /// <summary>
        /// Gets or sets the payouts
        /// </summary>
        public decimal PayOuts { get; set; }

        /// <summary>
        /// Gets or sets the maximum payout limit.
        /// </summary>
        public decimal? MaxPayoutLimit { get; set; }

        /// <summary>
        /// Gets or sets the default odds.
        /// </summary>
        public decimal? OddsDefault { get; set; }

        /// <summary>
        /// Gets or sets the parlay formula.
        /// </summary>
        public decimal? ParlayFormula { get; set; }

        /// <summary>
        /// Gets or sets the NFL side value.
        /// </summary>
        public float NFLSide { get; set; }

        /// <summary>
        /// Gets or sets the NFL total value.
        /// </summary>
        public float NFLTotal { get; set; }

        /// <summary>
        /// Gets or sets the NBA side value.
        /// </summary>
        public float NBASide { get; set; }

        /// <summary>
        /// Gets or sets the NBA total value.
        /// </summary>
        public float NBATotal { get; set; }

        /// <summary>
        /// Gets or sets the CFB side value.
        /// </summary>
        public float CFBSide { get; set; }

        /// <summary>
        /// Gets or sets the CFB total value.
        /// </summary>
        public float CFBTotal { get; set; }

        /// <summary>
        /// Gets or sets the CBB side value.
        /// </summary>
        public float CBBSide { get; set; }

        /// <summary>
        /// Gets or sets the CBB total value.
        /// </summary>
        public float CBBTotal { get; set; }

        /// <summary>
        /// Gets or sets the maximum pick numbers for Pick 5/6 wagers.
        /// </summary>
        public int MaxPickNumbers { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether lower limits use default values.
        /// </summary>
        public bool? PLLowerUseDefault { get; set; }

        /// <summary>
        /// Gets or sets the FP maximum payout.
        /// </summary>
        public decimal FPMaxPayout { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether child higher odds are allowed for inherited limits.
        /// </summary>
        public bool? IL_AllowChildHigher { get; set; }

        /// <summary>
        /// Gets or sets the FP odds limit.
        /// </summary>
        public int FPOddsLimit { get; set; }

        /// <summary>
        /// Gets or sets the IB odds limit.
        /// </summary>
        public int IBOddslimit { get; set; }

        /// <summary>
        /// Gets or sets the PL odds limit.
        /// </summary>
        public int PLOddsLimit { get; set; }

        /// <summary>
        /// Gets or sets the buy half teaser.
        /// </summary>
        public int BuyHalfTeaser { get; set; }

        /// <summary>
        /// Gets or sets the buy 1 teaser.
        /// </summary>
        public int Buy1Teaser { get; set; }

        /// <summary>
        /// Gets or sets the extra juice.
        /// </summary>
        public int ExtraJuice { get; set; }
    }
}
