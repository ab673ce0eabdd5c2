/*
 * Gets third-party login results for a player through the named third-party HttpClient, and checks
 * captcha tokens through a separate named client. Each login method sends a GET to its own
 * relative path with playerId in the query string and, on a success status, reads the body as the
 * result; other statuses yield null. Several methods also turn a 400 whose body is a specific
 * permission message into the string "Permission error", so callers can tell a denied player from
 * other failures. A new client is requested from IHttpClientFactory on each call, and no other
 * state is kept.
 */
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using System.Net.Http.Json;
using CALDAFEN.PlayerUI.SDK.Core.Helpers;
using System.Net;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Services;

public class ThirdPartyService : IThirdPartyService
{
    private readonly IHttpClientFactory _httpClientFactory;

    public ThirdPartyService(IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
    }


    /// <summary>
    /// Result: the body of a successful response, "Permission error" when a 400 body exactly equals
    /// the live-betting permission message, otherwise null.
    /// </summary>
    public async Task<string?> GetLoginLiveBettingAsync(int playerId, CancellationToken cancellationToken = default)
    {
        // The relative path resolves against the BaseAddress configured for the third-party
        // client; without one, GetAsync throws.
        var response = await _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_THIRD_PART)
          .GetAsync($"loginLiveBetting?playerId={playerId}", cancellationToken);

        if (response.IsSuccessStatusCode)
            return await response.Content.ReadAsAsync<string>();
	    else if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            var error = await response.Content.ReadAsAsync<string>();
            // The match is exact and case-sensitive, so a 400 with any other wording falls through
            // to null.
            if(error == "The player does not have permission to access the Live Betting.")
                return "Permission error";
	    }

        return null;
    }

    /// <summary>
    /// Same shape as the live-betting call, keyed on the live-casino permission message.
    /// </summary>
    public async Task<string?> GetLoginLiveCasinoAsync(int playerId, CancellationToken cancellationToken = default)
    {
        var response = await _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_THIRD_PART)
          .GetAsync($"loginLiveCasino?playerId={playerId}", cancellationToken);

        if (response.IsSuccessStatusCode)
            return await response.Content.ReadAsAsync<string>();
        else if (response.StatusCode == HttpStatusCode.BadRequest)
	    {
            var error = await response.Content.ReadAsAsync<string>();
            if(error == "The player does not have permission to access the Live Casino.")
                return "Permission error";
	    }

        return null;
    }

    /// <summary>
    /// No 400 handling here: every non-success status returns null.
    /// </summary>
    public async Task<string?> GetLoginLottoAsync(int playerId, CancellationToken cancellationToken = default)
    {
        var response = await _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_THIRD_PART)
          .GetAsync($"loginLotto?playerId={playerId}", cancellationToken);

        if (response.IsSuccessStatusCode)
            return await response.Content.ReadAsAsync<string>();
        return null;
    }

    /// <summary>
    /// Same shape as the live-betting call, keyed on the Prop Builder permission message.
    /// </summary>
    public async Task<string?> GetLoginPropBuilderAsync(int playerId, CancellationToken cancellationToken = default)
    {
        var response = await _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_THIRD_PART)
          .GetAsync($"loginPropBuilder?playerId={playerId}", cancellationToken);

        if (response.IsSuccessStatusCode)
            return await response.Content.ReadAsAsync<string>();
        else if (response.StatusCode == HttpStatusCode.BadRequest)
        {
            var error = await response.Content.ReadAsAsync<string>();
            if(error == "The player does not have permission to access the Prop Builder.")
                return "Permission error";
	    }

        return null;
    }

    /// <summary>
    /// Same shape as the live-betting call; the expected permission message ends with "the Race."
    /// </summary>
    public async Task<string?> GetLoginRaceBookAsync(int playerId, CancellationToken cancellationToken = default)
    {
        var response = await _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_THIRD_PART)
          .GetAsync($"loginRaceBook?playerId={playerId}", cancellationToken);

        if (response.IsSuccessStatusCode)
            return await response.Content.ReadAsAsync<string>();
        else if (response.StatusCode == HttpStatusCode.BadRequest)
	    {
            var error = await response.Content.ReadAsAsync<string>();
            if(error == "The player does not have permission to access the Race.")
                return "Permission error";
	    }
        return null;
    }

    /// <summary>
    /// On success the body is read as a VirtualCasinoUrl object rather than a string; any other
    /// status returns null.
    /// </summary>
    public async Task<VirtualCasinoUrl?> GetLoginVirtualCasinoAsync(int playerId, CancellationToken cancellationToken = default)
    {
        var response = await _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_THIRD_PART)
          .GetAsync($"loginVirtualCasino?playerId={playerId}", cancellationToken);

        if (response.IsSuccessStatusCode)
            return await response.Content.ReadAsAsync<VirtualCasinoUrl>();
        return null;
    }

    /// <summary>
    /// Adds siteKey to the query next to playerId; any non-success status returns null.
    /// </summary>
    public async Task<string?> GetLoginCashierFernandoAsync(int playerId, string siteKey, CancellationToken cancellationToken = default)
    {
        var response = await _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_THIRD_PART)
          .GetAsync($"loginCashierFernando?playerId={playerId}&siteKey={siteKey}", cancellationToken);

        if (response.IsSuccessStatusCode)
            return await response.Content.ReadAsAsync<string>();
        return null;
    }

    /// <summary>
    /// Reports only whether the logout GET returned a success status; the body is not read.
    /// </summary>
    public async Task<bool> LogoutAsync(int playerId, CancellationToken cancellationToken = default)
    {
        var response = await _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_THIRD_PART)
          .GetAsync($"logout?playerId={playerId}", cancellationToken);
        return response.IsSuccessStatusCode;
    }
    /// <summary>
    /// Like the cashier call, with clientId as the second query parameter.
    /// </summary>
    public async Task<string?> GetLoginCasinoBSGAsync(int playerId, string clientId, CancellationToken cancellationToken = default)
    {
        var response = await _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_THIRD_PART)
          .GetAsync($"loginCasinoBSG?playerId={playerId}&clientId={clientId}", cancellationToken);

      if (response.IsSuccessStatusCode)
        return await response.Content.ReadAsAsync<string>();
      return null;
    }

    /// <summary>
    /// Posts the token as a JSON string to reCaptcha on the captcha client and returns the boolean
    /// read from the JSON response body.
    /// </summary>
    public async Task<bool> ValidateCaptcha(string token)
    {
        var reCaptcha = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_THIRD_PART_RECAPTCHA);

        var response = await reCaptcha.PostAsJsonAsync("reCaptcha", token);
        return await response.Content.ReadFromJsonAsync<bool>();
    }
}
