using Microsoft.Extensions.Logging;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Helpers;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Services
{
    /// <summary>
    /// Service for handling open bets operations in the betting system.
    /// Provides functionality to retrieve a user's active bets.
    /// </summary>
    /// <remarks>
    /// This service handles:
    /// - Retrieving open bets
    /// - Tracking active bets for users
    /// </remarks>
    /// <example>
    /// public class BettingController
    /// {
    ///     private readonly IOpenBetsService<List<OpenBet>> _openBetsService;
    ///     
    ///     public BettingController(IOpenBetsService<List<OpenBet>> openBetsService)
    ///     {
    ///         _openBetsService = openBetsService;
    ///     }
    ///     
    ///     public async Task<ActionResult> GetPlayerOpenBets(int playerId)
    ///     {
    ///         var openBets = await _openBetsService.GetAsync(playerId);
    ///         return Ok(openBets);
    ///     }
    /// }
    /// </example>
    /// <seealso cref="IOpenBetsService<T>"/>
    /// <seealso cref="OpenBet" />
    public class OpenBetsService : IOpenBetsService<List<OpenBet>>
    {
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ILogger<OpenBetsService> _logger;

        public OpenBetsService(IHttpClientFactory httpClientFactory, ILogger<OpenBetsService> logger)
        {
            _httpClientFactory = httpClientFactory;
            _logger = logger;
        }

        /// <inheritdoc />
        public async Task<List<OpenBet>?> GetAsync(int userId, CancellationToken cancellationToken = default)
        {
            // A named client is created per call; its base address and handlers come from the
            // registration under this name, so the relative path below resolves against it.
            var httpClient = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_PLAYER_HISTORY);
            var api = $"GetPlayerOpenBets?playerId={userId}";
            var openBetsRsp = await httpClient.GetAsync(api, cancellationToken);
            // Any non-success status yields null instead of an exception, so callers must treat
            // null as "request failed", distinct from an empty list.
            if (openBetsRsp.IsSuccessStatusCode)
            {
                // The body is read without the cancellation token, so cancellation only applies to
                // the request itself, not to reading the content.
                return await openBetsRsp.Content.ReadAsAsync<List<OpenBet>>();
            }
            else
            {
                _logger.LogError("Error fetching the open bets. Error message: {errorMessage}", $"{openBetsRsp.StatusCode} - {openBetsRsp.ReasonPhrase}");
                return null;
            }
        }
    }
}
