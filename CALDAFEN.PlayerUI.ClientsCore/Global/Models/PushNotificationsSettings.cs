/*
 * Holds the single on/off setting for live-event push notifications.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Global.Models;

public record PushNotificationsSettings
{
    public bool AllowLiveEventsNotifications { get; set; }
}
