/*
 * Wager hub settings; the constructor presets a local ServerUrl and the notification Pattern.
 */
namespace CALDAFEN.PlayerUI.SDK.Core.Models;

public record WagerHubConfiguration : HubConfiguration
{
    public WagerHubConfiguration()
    {
        ServerUrl = "https://localhost:5001/";
        Pattern = "hubs/notification";
    }
}
