using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;

namespace CALDAFEN.PlayerUI.ClientsCore.Events.Models
{
    /// <summary>
    /// Represents a contestant with its characteristics.
    /// </summary>
    public record Contestant
    {
        /// <summary>
        /// Represents the unique identifier for a sports contestant.
        /// </summary>
        public ulong Id { get; set; }
        /// <summary>
        /// Represents the position or alignment of a contestant in a sporting event.
        /// </summary>
        /// <remarks>
        /// This enum is used to indicate whether a contestant is positioned as a participant or competitor
        /// in the sporting context, typically used in betting odds or event displays.
        /// </remarks>
        public ContestantSide Side { get; set; }
        /// <summary>
        /// Represents the display name of a sports contestant.
        /// </summary>
        public string Name { get; set; } = "UNDEFINED";
        /// <summary>
        /// Represents the URL path to an icon image for a sports contestant.
        /// </summary>
        /// <remarks>
        /// This property typically contains a relative or absolute URL to an image
        /// that visually represents the contestant, such as a team logo or participant photo.
        /// </remarks>
        public string? Icon { get; set; }
        /// <summary>
        /// Represents the name of the starting pitcher for a Contestant object.
        /// </summary>
        /// <remarks>
        /// This property is typically populated for baseball teams and indicates which pitcher is scheduled
        /// to pitch for that team in an upcoming game. The property value is nullable, so a player assignment
        /// may not be available for all contestants or all games.
        /// </remarks>
        public string? Pitcher { get; set; }
        /// <summary>
        /// Represents the rotation number of a contestant in events.
        /// </summary>
        /// <remarks>
        /// This property is typically nullable and may not be available for all events or contestants.
        /// The rotation number is used to identify contestants in sporting events that use rotation-based
        /// identification systems.
        /// </remarks>
        public uint? RotNum { get; set; }
    }
}
