/*
 * Data records in which a profile holds optional id lists, predicate text, an optional action and
 * an integer Return.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models
{
    public record LineAction
    {
        /// <summary>
        /// Both members are required, so initializers must set them.
        /// </summary>
        public required string Name { get; set; }
        public required string[] Args { get; set; }
    }
    public record LineProfile
    {
        public int[]? Providers { get; set; }
        public int[]? ApplyTo { get; set; }
        public string? Predicate { get; set; }
        public LineAction? Action { get; set; }
        public int Return { get; set; }
    }
}
