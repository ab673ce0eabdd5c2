/*
 * Contract for player metadata, password and settings updates, sign-up and messages, generic over
 * the metadata model. None of its methods takes a cancellation token.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CALDAFEN.PlayerUI.SDK.DTO.Models;
using CALDAFEN.PlayerUI.SDK.Core.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Contracts
{
    public interface IPlayerMetadataService<TModel>
    {
        Task<TModel> GetMetadataAsync(int playerId);
        Task<IEnumerable<TModel>> GetMetadataForPlayersAsync(params int[] playersIds);
        /// <summary>
        /// Update results pair a bool value with a status code and message tuple, while sign-up
        /// pairs a string with the same tuple.
        /// </summary>
        Task<ValueResult<bool, (int StatusCode, string Message)>> UpdatePasswordPlayer(UpdatePasswordRequest updatePasswordRequest);

        Task<ValueResult<bool, (int StatusCode, string Message)>> UpdatePlayerSettingsAsync(UpdateSettingsRequest updateTimeZoneRequest);
        Task<DefaultProfileOptionsDto> GetDefaultProfileOptionsAsync();
        Task<ValueResult<string, (int StatusCode, string Message)>> SignUp(CreatePlayerRequest createPlayerRequest, string token);
        Task<List<PlayerMessage>> GetPlayerMessagesAsync();
    }
}
