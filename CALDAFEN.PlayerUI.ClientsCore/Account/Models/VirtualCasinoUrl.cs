/*
 * Holds separate casino links for desktop and mobile clients.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Account.Models;

public record VirtualCasinoUrl
{
    public string UrlDesktop { get; set; }
    public string UrlMobile { get; set; }
}
