/*
 * Player balance hub settings; the constructor presets a local ServerUrl and the notification
 * Pattern.
 */
using CALDAFEN.PlayerUI.SDK.Core.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Models;

public record PlayerBalanceHubConfiguration : HubConfiguration
{
    public PlayerBalanceHubConfiguration()
    {
        ServerUrl = "https://localhost:5001/";
        Pattern = "hubs/notification";
    }
}
