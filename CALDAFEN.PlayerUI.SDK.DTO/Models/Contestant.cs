using CALDAFEN.PlayerUI.SDK.DTO.Types;

namespace CALDAFEN.PlayerUI.SDK.DTO.Models
{
    /// <summary>
    /// Represents a contestant in a match.
    /// </summary>
    [Epic(EpicName = "Models")]
    public class Contestant
    {
        /// <summary>
        /// Gets or sets the contestant's id.
        /// </summary>
        public ulong Id { get; set; }

        /// <summary>
        /// Gets or sets the contestant's side.
        /// </summary>
        public ContestantSide Side { get; set; }

        /// <summary>
        /// Gets or sets the contestant's name.
        /// </summary>
        public string Name { get; set; } = "UNDEFINED";

        /// <summary>
        /// Gets or sets the contestant's icon.
        /// </summary>
        public string? Icon { get; set; }

        /// <summary>
        /// Gets or sets the contestant's rotation number.
        /// </summary>
        public uint? RotNum { get; set; }

        /// <summary>
        /// Gets or sets the contestant's pitcher.
        /// </summary>
        public string? Pitcher { get; set; }
    }
}
