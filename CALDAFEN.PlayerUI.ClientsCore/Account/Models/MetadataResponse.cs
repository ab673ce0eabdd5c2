/*
 * Holds one required token endpoint string, settable only during initialization.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models
{
    public record MetadataResponse
    {
        public required string Token_endpoint { get; init; }
    }
}
