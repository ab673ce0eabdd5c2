/*
 * Through nameof, each constant's string equals its own identifier, so renaming a constant also
 * changes its value.
 */
namespace CALDAFEN.PlayerUI.ClientsCore.Helpers;

public static class HttpClientConstants
{
    public const string EventsHttpClient = nameof(EventsHttpClient);
    public const string PlayerHistoryHttpClient = nameof(PlayerHistoryHttpClient);
}
