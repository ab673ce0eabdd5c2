/*
 * Forwards third-party login, logout and captcha calls to the SDK third-party service, passing the
 * player id, extra keys and cancellation token through unchanged. Most methods return the SDK
 * result as it is. The Ultra and Prime variants reuse the live betting login call and append a
 * skin parameter to the returned URL. The virtual casino call maps the SDK response to
 * VirtualCasinoUrl with AutoMapper.
 */
using AutoMapper;
using CALDAFEN.PlayerUI.ClientsCore.ThirdParty.Contracts;
using SdkContracts = CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.ThirdParty.Services;

/// <inheritdoc />
public class ThirdPartyService : IThirdPartyService
{
    #region Atributos

    /// <summary>
    /// This field wraps the SDK's IThirdPartyService and the class adds only light
    /// post-processing.
    /// </summary>
    private readonly SdkContracts.IThirdPartyService _thirdParty;
    /// <summary>
    /// Used only by GetLoginVirtualCasinoAsync, which needs a map to VirtualCasinoUrl in the mapper
    /// configuration.
    /// </summary>
    private readonly IMapper _mapper;

    #endregion

    #region Constructor

    /// <summary>
    /// Creates a new instance of the <see cref="ThirdPartyService"/>
    /// </summary>
    /// <param name="thirdParty"></param>
    /// <param name="mapper"></param>
    public ThirdPartyService(SdkContracts.IThirdPartyService thirdParty, IMapper mapper)
    {
        _thirdParty = thirdParty;
        _mapper = mapper;
    }


    #endregion


    #region Métodos

    /// <inheritdoc />
    public async Task<string?> GetLoginLiveBettingAsync(int playerId, CancellationToken cancellationToken = default)
    {
        return await _thirdParty.GetLoginLiveBettingAsync(playerId, cancellationToken);
    }

    /// <summary>
    /// Makes the same SDK call as GetLoginLiveBettingAsync and differs only in the appended skin.
    /// </summary>
    public async Task<string?> GetLoginLiveBettingUltraAsync(int playerId, CancellationToken cancellationToken = default)
    {
        var response = await _thirdParty.GetLoginLiveBettingAsync(playerId, cancellationToken);

        // Null and the exact text "Permission error" pass through unchanged. Any other response
        // gets "&skin=ezlive" appended, for example "…?t=abc" becomes "…?t=abc&skin=ezlive".
        return response != null && response != "Permission error" ? $"{response}&skin=ezlive" : response;
    }

    public async Task<string?> GetLoginLiveBettingPrimeAsync(int playerId, CancellationToken cancellationToken = default)
    {
        var response = await _thirdParty.GetLoginLiveBettingAsync(playerId, cancellationToken);

        // Same rule as the Ultra variant, but the appended skin is dark-blue.
        return response != null && response != "Permission error" ? $"{response}&skin=dark-blue" : response;
    }

    /// <inheritdoc />
    public async Task<string?> GetLoginLiveCasinoAsync(int playerId, CancellationToken cancellationToken = default)
    {
        return await _thirdParty.GetLoginLiveCasinoAsync(playerId, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<string?> GetLoginLottoAsync(int playerId, CancellationToken cancellationToken = default)
    {
        return await _thirdParty.GetLoginLottoAsync(playerId, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<string?> GetLoginPropBuilderAsync(int playerId, CancellationToken cancellationToken = default)
    {
        return await _thirdParty.GetLoginPropBuilderAsync(playerId, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<string?> GetLoginRaceBookAsync(int playerId, CancellationToken cancellationToken = default)
    {
        return await _thirdParty.GetLoginRaceBookAsync(playerId, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<VirtualCasinoUrl?> GetLoginVirtualCasinoAsync(int playerId,
        CancellationToken cancellationToken = default)
    {
        var response = await _thirdParty.GetLoginVirtualCasinoAsync(playerId, cancellationToken);
        // A null response returns null before mapping, so callers never get a mapped object built
        // from nothing.
        if (response is null)
            return null;
        return _mapper.Map<VirtualCasinoUrl>(response);
    }

    public async Task<string?> GetLoginCashierFernandoAsync(int playerId, string siteKey,
        CancellationToken cancellationToken = default)
    {
        // The site key is passed to the SDK unchanged.
        return await _thirdParty.GetLoginCashierFernandoAsync(playerId, siteKey, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<bool> LogoutAsync(int playerId,
    CancellationToken cancellationToken = default)
    {
        return await _thirdParty.LogoutAsync(playerId, cancellationToken);
    }


    /// <inheritdoc />
    public async Task<string?> GetLoginCasinoBSGAsync(int playerId, string clientId,
        CancellationToken cancellationToken = default)
    {
        // The client id is forwarded as it is, together with the player id.
        return await _thirdParty.GetLoginCasinoBSGAsync(playerId, clientId, cancellationToken);
    }

    /// <summary>
    /// Takes no cancellation token, so callers of this method cannot cancel the captcha check.
    /// </summary>
    public async Task<bool> ValidateCaptcha(string token)
    {
        return await _thirdParty.ValidateCaptcha(token);
    }

    #endregion
}
