/*
 * Event hub settings that default to a local server URL and the notification path.
 */
namespace CALDAFEN.PlayerUI.SDK.Core.Models;

public record EventHubConfiguration : HubConfiguration
{
    public EventHubConfiguration()
    {
        ServerUrl = "https://localhost:5001/";
        Pattern = "hubs/notification";
    }
}
