/*
 * Contract that returns login data for a player on each external product, plus logout and captcha
 * validation. Most logins come back as a string, but the virtual casino login returns a
 * VirtualCasinoUrl model.
 */
using System.Threading;
using System.Threading.Tasks;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Contracts
{
    public interface IThirdPartyService
    {
        Task<string> GetLoginPropBuilderAsync(int playerId, CancellationToken cancellationToken = default);
        Task<VirtualCasinoUrl> GetLoginVirtualCasinoAsync(int playerId, CancellationToken cancellationToken = default);
        Task<string> GetLoginLiveCasinoAsync(int playerId, CancellationToken cancellationToken = default);
        Task<string> GetLoginRaceBookAsync(int playerId, CancellationToken cancellationToken = default);
        Task<string> GetLoginLottoAsync(int playerId, CancellationToken cancellationToken = default);
        Task<string> GetLoginLiveBettingAsync(int playerId, CancellationToken cancellationToken = default);
        /// <summary>
        /// This login and the last one in the interface need a second string besides the player id:
        /// a site key here and a client id there.
        /// </summary>
        Task<string> GetLoginCashierFernandoAsync(int playerId, string siteKey, CancellationToken cancellationToken = default);
        Task<bool> LogoutAsync(int playerId, CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes only the token and no player id or cancellation token.
        /// </summary>
        Task<bool> ValidateCaptcha(string token);
        Task<string> GetLoginCasinoBSGAsync(int playerId, string clientId, CancellationToken cancellationToken = default);
    }
}
