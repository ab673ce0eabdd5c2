/*
 * Forwards metadata, default profile, password, settings, sign-up and message requests to the SDK
 * metadata service, mapping client requests to SDK DTOs and SDK results back to client models.
 * Every method logs the exception message, with the player id where it has one, and then rethrows,
 * so callers still see the failure. Update and sign-up calls copy Value and Errors from the SDK
 * response into a client ValueResult instead of mapping the whole response.
 */
using AutoMapper;
using Microsoft.Extensions.Logging;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Models;
using SdkCore = CALDAFEN.PlayerUI.SDK.Core.Contracts;
using SdkDtos = CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Services;

public class PlayerMetadataService(
    SdkCore.IPlayerMetadataService<SdkDtos.PlayerMetadata> metadataService,
    IMapper mapper,
    ILogger<PlayerMetadataService> logger) : IPlayerMetadataService
{
    private readonly SdkCore.IPlayerMetadataService<SdkDtos.PlayerMetadata> _metadataService = metadataService;
    private readonly IMapper _mapper = mapper;
    private readonly ILogger<PlayerMetadataService> _logger = logger;

    public async Task<DefaultProfileOptions?> GetDefaultProfileOptionsAsync()
    {
        try
        {
            var result = await _metadataService.GetDefaultProfileOptionsAsync();
            return _mapper.Map<DefaultProfileOptions>(result);
        }
        catch (Exception e)
        {
            _logger.LogError("Error while loading the default line profile. Error message: {errorMessage}", e.Message);
            // A bare throw keeps the original exception and its stack trace for the caller.
            throw;
        }
    }

    public async Task<PlayerMetadata?> GetMetadataAsync(int playerId)
    {
        try
        {
            var playerMetadata = await _metadataService.GetMetadataAsync(playerId);
            return _mapper.Map<PlayerMetadata>(playerMetadata);
        }
        catch (Exception e)
        {
            _logger.LogError(
                "Error while loading the metadata of player: {playerId}. Error message: {errorMessage}.",
                playerId, e.Message);
            throw;
        }
    }

    public async Task<ValueResult<bool, (int ErrorCode, string ErrorMessage)>> UpdatePasswordPlayer(
       UpdatePasswordRequest updatePasswordRequest)
    {
        try
        {
            // Mapping sits inside the try, so a mapping failure is logged and rethrown like an SDK
            // failure.
            var request = _mapper.Map<SdkDtos.UpdatePasswordRequest>(updatePasswordRequest);
            var response = await _metadataService.UpdatePasswordPlayer(request);

            // Errors pairs a numeric code with a message; the SDK's collection is passed on as it
            // is.
            return new ValueResult<bool, (int ErrorCode, string ErrorMessage)>
            {
                Value = response.Value,
                Errors = response.Errors,
            };
        }
        catch (Exception e)
        {
            // The player id comes from the client request, which is still available even if
            // mapping failed.
            _logger.LogError(
                "Error while updating the password of the player: {playerId}. " +
                "The error says: {errorMessage}", updatePasswordRequest.PlayerId, e.Message);
            throw;
        }
    }

    public async Task<ValueResult<bool, (int ErrorCode, string ErrorMessage)>> UpdatePlayerSettingsPlayer(
        PreferencesUpdateRequest preferencesUpdateRequest)
    {
        try
        {
            // Settings use the same pattern as the password update: map, call, copy Value and
            // Errors.
            var settings = _mapper.Map<SdkDtos.UpdateSettingsRequest>(preferencesUpdateRequest);
            var response = await _metadataService.UpdatePlayerSettingsAsync(settings);

            return new ValueResult<bool, (int ErrorCode, string ErrorMessage)>
            {
                Value = response.Value,
                Errors = response.Errors,
            };
        }
        catch (Exception e)
        {
            _logger.LogError("Error while updating the settings for player: {playerId}. Error message: {errorMessage}",
                preferencesUpdateRequest.PlayerId, e.Message);
            throw;
        }
    }

    public async Task<ValueResult<string, (int ErrorCode, string ErrorMessage)>> SignUpAsync(
        CreatePlayerRequest createPlayerRequest, string token)
    {
        try
        {
            var request = _mapper.Map<SdkDtos.CreatePlayerRequest>(createPlayerRequest);
            // The token is passed beside the request rather than inside it.
            var response = await _metadataService.SignUp(request, token);
            return new ValueResult<string, (int ErrorCode, string ErrorMessage)>
            {
                // Value is a string here, unlike the bool returned by the update calls.
                Value = response.Value,
                Errors = response.Errors,
            };
        }
        catch (Exception e)
        {
            _logger.LogError("Error while signing up the player. Error message: {errorMessage}", e.Message);
            throw;
        }
    }

    public async Task<List<PlayerMessage>> GetPlayerMessagesAsync()
    {
        try
        {
            var responses = await _metadataService.GetPlayerMessagesAsync();
            return _mapper.Map<List<PlayerMessage>>(responses);
        }
        catch (Exception e)
        {
            // This call takes no player id, so null fills the playerId placeholder.
            _logger.LogError(
                "Error while loading the messages of player: {null}. Error message: {errorMessage}.",
                null, e.Message);
            throw;
        }
    }
}
