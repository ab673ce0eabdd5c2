/*
 * Mutable message record whose constructor starts Message as an empty string rather than null.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models
{
    public record PlayerMessage
    {
        public PlayerMessage()
        {
            Message = string.Empty;
        }
        public int IdPlayerMessage { get; set; }
        public string Message { get; set; }
        public bool UseCloseOption { get; set; }
    }
}
