using System.Text.Json;

namespace CALDAFEN.PlayerUI.ClientsCore.Settings.Helpers;

public static class Constants
{
    /// <summary>
    /// Set when a rejected session ends, so the post-logout page tells the player why.
    /// </summary>
    public const string SESSION_TIMEOUT_STORAGEKEY = "session-timeout";
    public const string ACCESS_TOKEN_STORAGEKEY = "access-token";
    public const string DARK_MODE_STORAGEKEY = "dark-mode";
    /// <summary>
    /// The culture of the chosen language; the web client starts in it.
    /// </summary>
    public const string CULTURE_STORAGEKEY = "culture";

    public static readonly JsonSerializerOptions BasicJsonSerializerOptions = new(JsonSerializerDefaults.Web);
}
