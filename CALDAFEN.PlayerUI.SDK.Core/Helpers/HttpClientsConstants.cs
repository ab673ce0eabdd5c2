/*
 * Names of the HttpClient registrations the SDK requests from IHttpClientFactory; a name must
 * equal its registration string exactly, or the factory returns a client without that
 * configuration.
 */
namespace CALDAFEN.PlayerUI.SDK.Core.Helpers;

public static class HttpClientsConstants
{
    public static readonly string HTTP_CLIENT_WAGERING = "WageringHttpClient";
    public static readonly string HTTP_CLIENT_EVENTS = "EventsHttpClient";
    public static readonly string HTTP_CLIENT_DEFAULT_PROFILE_METADATA = "MetadataDefaultProfileHttpClient";
    public static readonly string HTTP_CLIENT_PLAYER_METADATA = "MetadataHttpClient";
    public static readonly string HTTP_CLIENT_PLAYER_METADATA_UPDATE = "MetadataHttpClient-Update";
    public static readonly string HTTP_CLIENT_PLAYER_HISTORY = "PlayerHistoryHttpClient";
    public static readonly string HTTP_CLIENT_PLAYER_BALANCE = "PlayerBalanceHttpClient";
    /// <summary>
    /// ThirdPartyService uses this for its login and logout calls, and the Recaptcha variant below
    /// for captcha checks.
    /// </summary>
    public static readonly string HTTP_CLIENT_THIRD_PART = "ThirdPartHttpClient";
    public static readonly string HTTP_CLIENT_THIRD_PART_RECAPTCHA = "ThirdPartHttpClient-Recaptcha";
    public static readonly string HTTP_CLIENT_DEFAULT_PROFILE_METADATA_RECAPTCHA = "MetadataDefaultProfileHttpClient-Recatpcha";
}
