using Microsoft.Extensions.Logging;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Helpers;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Services
{
    /// <summary>
    /// Provides services for managing player balance information in the betting system.
    /// This service handles retrieving and managing player account balances.
    /// </summary>
    /// <remarks>
    /// The service is responsible for:
    /// - Retrieving current balance of a player
    /// - Accessing balance through HTTP API calls
    /// - Handling balance-related operations for player accounts
    /// </remarks>
    /// <example>
    /// public class PlayerController
    /// {
    ///     private readonly IPlayerBalanceService<PlayerBalance> _balanceService;
    ///     
    ///     public PlayerController(IPlayerBalanceService<PlayerBalance> balanceService)
    ///     {
    ///         _balanceService = balanceService;
    ///     }
    ///     
    ///     public async Task<ActionResult> GetPlayerBalance(int playerId)
    ///     {
    ///         var balance = await _balanceService.GetBalanceAsync(playerId);
    ///         return Ok(balance);
    ///     }
    /// }
    /// </example>
    /// <seealso cref="IPlayerBalanceService<T>"/>
    /// <seealso cref="PlayerBalance"/>
    public class PlayerBalanceService : IPlayerBalanceService<PlayerBalance>
    {
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ILogger<PlayerBalanceService> _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerBalanceService"/> class.
        /// </summary>
        /// <param name="httpClientFactory">Factory for creating HTTP clients to enable API communication.</param>
        /// <param name="logger">Logger instance for recording operational information and errors.</param>
        public PlayerBalanceService(IHttpClientFactory httpClientFactory, ILogger<PlayerBalanceService> logger)
        {
            _httpClientFactory = httpClientFactory;
            _logger = logger;
        }

        /// <inheritdoc />
        public async Task<PlayerBalance?> GetBalanceAsync(int playerId, CancellationToken cancellationToken = default)
        {
            // Balance uses its own named client, separate from the history client, so the two can
            // point at different hosts.
            var httpClient = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_PLAYER_BALANCE);
            string api = $"GetPlayerBalanceByPlayerId?playerId={playerId}";
            var response = await httpClient.GetAsync(api, cancellationToken);
            // A failed request is logged with status and reason and returns null; no exception
            // reaches the caller for HTTP errors.
            if (!response.IsSuccessStatusCode)
            {
                _logger.LogError("Error on player balance request for player id: {playerId}. Error status code: {statusCode} and reason phrase: {reasonPhrase}", playerId, response.StatusCode, response.ReasonPhrase);
                return null;
            }

            // A success body that deserializes to nothing can still yield null, so null does not
            // always mean a non-success status.
            return await response.Content.ReadAsAsync<PlayerBalance>();
        }
    }
}
