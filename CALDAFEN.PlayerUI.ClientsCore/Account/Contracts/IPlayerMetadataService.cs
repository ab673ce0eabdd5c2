/*
 * Contract for player account data: metadata, default profile options, messages, sign-up, and
 * updates to password or settings, all asynchronous.
 */
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Account.Contracts
{
    public interface IPlayerMetadataService 
    {
        Task<PlayerMetadata> GetMetadataAsync(int playerId);
        /// <summary>
        /// The update and sign-up calls return a ValueResult that pairs the success value with an
        /// error code and message for the failure case.
        /// </summary>
        Task<ValueResult<bool, (int ErrorCode, string ErrorMessage)>> UpdatePasswordPlayer(UpdatePasswordRequest updatePasswordRequest);
        Task<ValueResult<bool, (int ErrorCode, string ErrorMessage)>> UpdatePlayerSettingsPlayer(PreferencesUpdateRequest preferencesUpdateRequest);
        Task<DefaultProfileOptions> GetDefaultProfileOptionsAsync();
        Task<ValueResult<string, (int ErrorCode, string ErrorMessage)>> SignUpAsync(CreatePlayerRequest createPlayerRequest, string token);
        Task<List<PlayerMessage>> GetPlayerMessagesAsync();
    }
}
