/*
 * Calls player-metadata HTTP endpoints through several named clients to read default profile
 * options, one or many players' metadata and player messages, to update a password or settings,
 * and to register a new player. The read methods throw an Exception carrying the status, reason
 * and body text on any failure status, and also throw when the JSON body deserializes to null. The
 * update and sign-up methods instead turn a failure status into a ValueResult holding the server's
 * code and info, and log and rethrow any exception raised along the way. All JSON reads share one
 * case-insensitive serializer options instance.
 */
using Microsoft.Extensions.Logging;
using System.Text;
using System.Text.Json;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Helpers;
using CALDAFEN.PlayerUI.SDK.Core.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Services;

/// <summary>
/// Service that handles player metadata operations and profile management.
/// </summary>
/// <remarks>
/// Provides functionality for:
/// <list type="bullet">
/// <item>
/// <description>Retrieving and updating player metadata</description>
/// </item>
/// <item>
/// <description>Managing player security credentials</description>
/// </item>
/// <item>
/// <description>Processing registration and account updates</description>
/// </item>
/// </list>
/// </remarks>
public class PlayerMetadataService : IPlayerMetadataService<PlayerMetadata>
{
    /// <summary>
    /// Static and shared so response property names match regardless of casing; a single instance
    /// lets the serializer reuse the metadata it caches per options object.
    /// </summary>
    private static readonly JsonSerializerOptions _serializerOptions = new()
    {
        PropertyNameCaseInsensitive = true
    };

    private readonly IHttpClientFactory _httpClientFactory;
    private readonly ILogger<PlayerMetadataService> _logger;

    public PlayerMetadataService(IHttpClientFactory httpClientFactory, ILogger<PlayerMetadataService> logger)
    {
        _httpClientFactory = httpClientFactory;
        _logger = logger;
    }

    /// <inheritdoc />
    public async Task<DefaultProfileOptionsDto> GetDefaultProfileOptionsAsync()
    {
        // Uses its own named client, separate from the per-player metadata client, and the request
        // takes no parameters.
        var httpDefaultMetadataClient = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_DEFAULT_PROFILE_METADATA);
        var playerMetadataResponse = await httpDefaultMetadataClient.GetAsync("GetDefaultMetadata");
        if (!playerMetadataResponse.IsSuccessStatusCode)
        {
            // The error body is read as text into the message so callers see the server's
            // explanation alongside the status and reason.
            throw new Exception($"{playerMetadataResponse.StatusCode} - {playerMetadataResponse.ReasonPhrase} - {await playerMetadataResponse.Content.ReadAsStringAsync()}");
        }

        var jsonPlayerMetadata = await playerMetadataResponse.Content.ReadAsStreamAsync();
        // A JSON null body becomes an exception, so this method never returns null.
        return await JsonSerializer.DeserializeAsync<DefaultProfileOptionsDto>(jsonPlayerMetadata, _serializerOptions)
                           ?? throw new Exception("Error while deserializing the default profile response.");
    }

    /// <inheritdoc />
    public async Task<PlayerMetadata> GetMetadataAsync(int playerId)
    {
        // Zero is rejected along with negative values, so only ids of 1 and up reach the server.
        if (playerId <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(playerId), "The id of the player cannot be a negative number.");
        }

        var response = await _httpClientFactory
            .CreateClient(HttpClientsConstants.HTTP_CLIENT_PLAYER_METADATA)
            .GetAsync($"GetPlayerMetadataByPlayerId?playerId={playerId}");
        if (!response.IsSuccessStatusCode)
        {
            throw new Exception($"{response.StatusCode} - {response.ReasonPhrase} - {await response.Content.ReadAsStringAsync()}");
        }

        var json = await response.Content.ReadAsStreamAsync();
        return await JsonSerializer.DeserializeAsync<PlayerMetadata>(json, _serializerOptions) ?? throw new Exception($"Error while deserializing the metadata response.");
    }

    /// <inheritdoc />
    public async Task<IEnumerable<PlayerMetadata>> GetMetadataForPlayersAsync(params int[] playersIds)
    {
        // An empty array is rejected before any request is sent, and this includes a call with no
        // arguments, since params then passes an empty array.
        if (playersIds.Length == 0)
        {
            throw new ArgumentException("You must provide at least one player id to load the metadata.", nameof(playersIds));
        }

        // The ids are sent as a JSON array in a POST body through the update client, not the read
        // client that GetMetadataAsync uses.
        var response = await _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_PLAYER_METADATA_UPDATE)
            .PostAsJsonAsync("GetPlayersMetadatasByPlayersIds", playersIds);
        if (!response.IsSuccessStatusCode)
        {
            throw new Exception($"{response.StatusCode} - {response.ReasonPhrase} - {await response.Content.ReadAsStringAsync()}");
        }

        var json = await response.Content.ReadAsStreamAsync();
        // Deserializes synchronously from the stream; a JSON null throws instead of returning an
        // empty sequence.
        return JsonSerializer.Deserialize<IEnumerable<PlayerMetadata>>(json, _serializerOptions)
                           ?? throw new Exception("Error while deserializing the metadata response.");
    }

    /// <inheritdoc />
    public async Task<ValueResult<bool, (int StatusCode, string Message)>> UpdatePasswordPlayer(UpdatePasswordRequest updatePasswordRequest)
    {
        try
        {
            // Thrown inside the try, so an invalid id is also logged by the catch below before it
            // propagates.
            if (updatePasswordRequest.PlayerId <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(updatePasswordRequest), "The id of the player cannot be a negative number.");
            }

            var client = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_PLAYER_METADATA_UPDATE);
            var content = new StringContent(JsonSerializer.Serialize(updatePasswordRequest), Encoding.UTF8, "application/json");
            var response = await client.PutAsync("UpdatePasswordByPlayer", content);



            // The body is deserialized before the status is checked, so success and failure
            // responses alike must carry a MetadataResponse; a null or unparsable body throws and
            // is logged and rethrown rather than returned as an error result.
            var json = await response.Content.ReadAsStreamAsync();
            var passwordResponse = await JsonSerializer.DeserializeAsync<MetadataResponse>(json, _serializerOptions)
                               ?? throw new Exception("Error deserializing the response of the update password request response.");


            // Success yields Value true with no errors; any other status yields Value false and
            // one error pairing the body's Code with its Info, e.g. Code 400 and Info x gives
            // Errors [(400, x)].
            return response.IsSuccessStatusCode
                ? new ValueResult<bool, (int StatusCode, string Message)> { Value = true }
                : new ValueResult<bool, (int StatusCode, string Message)> { Value = false, Errors = new List<(int StatusCode, string Message)> { (passwordResponse.Code, passwordResponse.Info!) } };
        }
        catch (Exception exc)
        {
            _logger.LogError("Error on update password request. Error message: {errorMessage}.", exc.Message);
            throw;
        }
    }

    /// <inheritdoc />
    public async Task<ValueResult<bool, (int StatusCode, string Message)>> UpdatePlayerSettingsAsync(UpdateSettingsRequest updateTimeZoneRequest)
    {
        try
        {
            // Same id rule as the password update: values of 0 or less throw inside the try and
            // reach the log.
            if (updateTimeZoneRequest.PlayerId <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(updateTimeZoneRequest), "The id of the player cannot be a negative number.");
            }

            var client = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_PLAYER_METADATA_UPDATE);
            var content = new StringContent(JsonSerializer.Serialize(updateTimeZoneRequest), Encoding.UTF8, "application/json");
            // PUTs the serialized request to UpdateDataByPlayer; the response is read and the
            // result built the same way as in UpdatePasswordPlayer.
            var response = await client.PutAsync("UpdateDataByPlayer", content);

            var json = await response.Content.ReadAsStreamAsync();
            var metadataResponse = await JsonSerializer.DeserializeAsync<MetadataResponse>(json, _serializerOptions)
                               ?? throw new Exception("Error deserializing the response of the update password request response.");

            return response.IsSuccessStatusCode
                ? new ValueResult<bool, (int StatusCode, string Message)> { Value = true }
                : new ValueResult<bool, (int StatusCode, string Message)> { Value = false, Errors = new List<(int StatusCode, string Message)> { (metadataResponse.Code, metadataResponse.Info!) } };
        }
        catch (Exception exc)
        {
            _logger.LogError("Error on time zone password request. Error message: {errorMessage}.", exc.Message);
            throw;
        }
    }

    /// <inheritdoc />
    public async Task<ValueResult<string, (int, string)>> SignUp(CreatePlayerRequest createPlayerRequest, string token)
    {
        try
        {
            // CreateClient returns a new HttpClient on each call, so the captcha token header is
            // set only on this call's client and does not pile up across sign-ups.
            var client = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_DEFAULT_PROFILE_METADATA_RECAPTCHA);
            client.DefaultRequestHeaders.Add("g-recaptcha-response", token);

            var response = await client.PostAsJsonAsync("CreatePlayer", createPlayerRequest);
            if (response.IsSuccessStatusCode)
            {
                // On success the raw body string becomes the result through a conversion from
                // string to ValueResult<string, (int, string)>.
                return await response.Content.ReadAsStringAsync();
            }
            else
            {
                // A failure body is read as a MetadataResponse; its Info fills both Value and the
                // single error, paired with its Code.
                var json = await response.Content.ReadAsStreamAsync();
                var metadataResponse = await JsonSerializer.DeserializeAsync<MetadataResponse>(json, _serializerOptions)
                                        ?? throw new Exception("Error deserializing the response of the update password request response.");

                return new ValueResult<string, (int, string)> { Value = metadataResponse.Info!, Errors = new List<(int code, string info)> { (metadataResponse.Code, metadataResponse.Info!) } };
            }
        }
        catch (Exception exc)
        {
            _logger.LogError("Error on SinUp request. Error message: {errorMessage}.", exc.Message);
            throw;
        }
    }

    /// <inheritdoc />
    public async Task<List<PlayerMessage>> GetPlayerMessagesAsync()
    {
        // No player id is sent; the request is the bare GetPlayerMessagesByPlayerId path on the
        // metadata client.
        var response = await _httpClientFactory
            .CreateClient(HttpClientsConstants.HTTP_CLIENT_PLAYER_METADATA)
            .GetAsync($"GetPlayerMessagesByPlayerId");

        if (!response.IsSuccessStatusCode)
        {
            throw new Exception($"{response.StatusCode} - {response.ReasonPhrase} - {await response.Content.ReadAsStringAsync()}");
        }

        var json = await response.Content.ReadAsStreamAsync();
        // A JSON null throws instead of returning an empty list.
        return await JsonSerializer.DeserializeAsync<List<PlayerMessage>>(json, _serializerOptions) ?? throw new Exception($"Error while deserializing the metadata response.");
    }
}
