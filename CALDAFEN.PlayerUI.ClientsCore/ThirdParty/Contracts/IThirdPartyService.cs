/*
 * Gets login data for several third-party targets by player id. Most calls return a string, one
 * returns a VirtualCasinoUrl that may be null, and the rest handle logout and captcha validation.
 * Every call except ValidateCaptcha takes an optional CancellationToken.
 */
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.ThirdParty.Contracts;

public interface IThirdPartyService
{
    Task<string> GetLoginPropBuilderAsync(int playerId, CancellationToken cancellationToken = default);
    Task<VirtualCasinoUrl?> GetLoginVirtualCasinoAsync(int playerId, CancellationToken cancellationToken = default);
    Task<string> GetLoginLiveCasinoAsync(int playerId, CancellationToken cancellationToken = default);
    Task<string> GetLoginRaceBookAsync(int playerId, CancellationToken cancellationToken = default);
    Task<string> GetLoginLottoAsync(int playerId, CancellationToken cancellationToken = default);
    Task<string> GetLoginLiveBettingAsync(int playerId, CancellationToken cancellationToken = default);
    /// <summary>
    /// This call also needs a site key besides the player id.
    /// </summary>
    Task<string> GetLoginCashierFernandoAsync(int playerId, string siteKey, CancellationToken cancellationToken = default);
    Task<bool> LogoutAsync(int playerId, CancellationToken cancellationToken = default);
    Task<bool> ValidateCaptcha(string token);
    /// <summary>
    /// This call also needs a client id besides the player id.
    /// </summary>
    Task<string> GetLoginCasinoBSGAsync(int playerId, string clientId, CancellationToken cancellationToken = default);
    Task<string> GetLoginLiveBettingUltraAsync(int playerId, CancellationToken cancellationToken = default);
    Task<string> GetLoginLiveBettingPrimeAsync(int playerId, CancellationToken cancellationToken = default);
}
