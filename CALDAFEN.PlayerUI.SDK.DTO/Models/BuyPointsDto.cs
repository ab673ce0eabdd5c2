namespace CALDAFEN.PlayerUI.SDK.DTO.Models
{
    /// <summary>
    /// Represents the details of buy points.
    /// </summary>
    [Epic(EpicName = "Models")]
    public record class BuyPointsDto
    {
        /// <summary>
        /// Gets or sets the line description.
        /// </summary>
        public string LineDesc { get; set; }

        /// <summary>
        /// Gets or sets the buy points description.
        /// </summary>
        public string BuyPointsDesc { get; set; }

        /// <summary>
        /// Gets or sets the buy points.
        /// </summary>
        public float BuyPoints { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BuyPointsDto"/> class.
        /// </summary>
        public BuyPointsDto()
        {
            // Non-nullable strings start empty rather than null, so a default-constructed instance
            // or a deserialized payload that omits these fields still satisfies the nullable
            // contract and reads as "".
            this.LineDesc = string.Empty;
            this.BuyPointsDesc = string.Empty;
        }
    }
}
