/*
 * Fetches a player's betting history, open bets, open bets with open spots and open lotto bets
 * through the player-history named HTTP client, passing parameters in the query string. Each
 * method creates a client, sends one GET and, on a success status, deserializes the body into the
 * matching DTO. On a failure status it returns null, logging the status code and reason phrase in
 * every method except the open-spots lookup. Calls share no state beyond the injected factory and
 * logger, so they can be made in any order.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Helpers;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Services
{
    /// <summary>
    /// Service for managing and retrieving player betting history and open bets information.
    /// </summary>
    /// <remarks>
    /// This service provides functionality to:
    /// <list type="bullet">
    ///     <item>
    ///         <description>Retrieve complete player betting history</description>
    ///     </item>
    ///     <item>
    ///         <description>Fetch paginated betting history for specific date ranges</description>
    ///     </item>
    ///     <item>
    ///         <description>Get information about open bets with available spots</description>
    ///     </item>
    ///     <item>
    ///         <description>Retrieve general player open bets</description>
    ///     </item>
    /// </list>
    /// </remarks>
    public class PlayerHistoryService : IPlayerHistoryService
    {
        /// <summary>
        /// Every method asks this factory for the player-history named client, so relative paths
        /// such as GetPlayerHistory resolve against that registration's base address.
        /// </summary>
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ILogger<PlayerHistoryService> _logger;

        public PlayerHistoryService(IHttpClientFactory httpClientFactory, ILogger<PlayerHistoryService> logger)
        {
            _httpClientFactory = httpClientFactory;
            _logger = logger;
        }

        /// <inheritdoc />
        public async Task<PlayerHistoryBet?> GetAsync(int userId, string fromDate = "", string toDate = "", CancellationToken cancellationToken = default)
        {
            var httpClient = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_PLAYER_HISTORY);
            string dateFilter = "";
            // An empty fromDate means no date range: toDate is then ignored and no recordsByPage
            // is sent. Otherwise both dates go in as given and recordsByPage is fixed at 1000,
            // e.g. userId 7 with dates a and b gives
            // GetPlayerHistory?playerId=7&startDate=a&endDate=b&recordsByPage=1000.
            if (fromDate.Length > 0)
            {
                dateFilter = $"&startDate={fromDate}&endDate={toDate}&recordsByPage=1000";
            }

            string api = $"GetPlayerHistory?playerId={userId}" + dateFilter;

            HttpResponseMessage response = await httpClient.GetAsync(api, cancellationToken);
            // Starts as an empty PlayerHistoryBet so a successful response whose body reads as
            // null still yields a non-null result; a null return therefore always means a failure
            // status.
            var result = new PlayerHistoryBet();
            if (response.IsSuccessStatusCode)
            {
                var rsp = await response.Content.ReadAsAsync<PlayerHistoryBet>();
                if (rsp is not null)
                {
                    result = rsp;
                }
            }
            else
            {
                _logger.LogError("Error fetching the player history for playerId: {playerId}. In the date range from: {fromDate} to {toDate}. Error message: {errorMessage}", userId, fromDate, toDate, $"{response.StatusCode} - {response.ReasonPhrase}");
                return null;
            }

            return result;
        }

        /// <inheritdoc />
        public async Task<PlayerHistoryBet?> GetAsync(int userId, string fromDate = "", string toDate = "", int page = 0, int itemsPerPage = 50, CancellationToken cancellationToken = default)
        {
            var httpClient = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_PLAYER_HISTORY);
            string dateFilter = "";
            // Unlike the unpaged overload, paging parameters are appended whether or not dates are
            // given, so userId 7 with no dates and default paging gives
            // GetPlayerHistory?playerId=7&page=0&recordsByPage=50.
            if (fromDate.Length > 0)
            {
                dateFilter = "&startDate=" + fromDate + "&endDate=" + toDate;
            }

            string api = $"GetPlayerHistory?playerId={userId}" + dateFilter + $"&page={page}&recordsByPage={itemsPerPage}";

            HttpResponseMessage response = await httpClient.GetAsync(api, cancellationToken);
            // Same fallback as the other overload: a success with a null body returns an empty
            // object, and a failure status returns null.
            var result = new PlayerHistoryBet();
            if (response.IsSuccessStatusCode)
            {
                var rsp = await response.Content.ReadAsAsync<PlayerHistoryBet>();
                if (rsp is not null)
                {
                    result = rsp;
                }
            }
            else
            {
                _logger.LogError("Error fetching the player history for playerId: {playerId}. In the date range from: {fromDate} to {toDate}. Error message: {errorMessage}", userId, fromDate, toDate, $"{response.StatusCode} - {response.ReasonPhrase}");
                return null;
            }

            return result;
        }

        /// <inheritdoc />
        public async Task<List<OpenBet>?> GetOpenBetsWithOpenSpotsAsync(int userId, CancellationToken cancellationToken = default)
        {
            var httpClient = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_PLAYER_HISTORY);
            var api = $"GetPlayerOpenBetsWithOpenSpot?playerId={userId}";
            var openBetsRsp = await httpClient.GetAsync(api, cancellationToken);

            // A failure status returns null without writing a log entry, so callers see only the
            // null.
            if (openBetsRsp.IsSuccessStatusCode)
            {
                return await openBetsRsp.Content.ReadAsAsync<List<OpenBet>>();
            }

            return null;
        }


        /// <inheritdoc />
        public async Task<List<OpenBet>?> GetPlayerOpenBets(int userId, CancellationToken cancellationToken = default)
        {
            var httpClient = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_PLAYER_HISTORY);
            var api = $"GetPlayerOpenBets?playerId={userId}";
            var openBetsRsp = await httpClient.GetAsync(api, cancellationToken);
            // On success the deserialized list is returned as is; on failure the player id, status
            // and reason are logged and null is returned.
            if (openBetsRsp.IsSuccessStatusCode)
            {
                return await openBetsRsp.Content.ReadAsAsync<List<OpenBet>>();
            }
            else
            {
                _logger.LogError("Error loading the open bets for player: {playerId}. Error message: {errorMessage}", userId, $"{openBetsRsp.StatusCode} - {openBetsRsp.ReasonPhrase}");
                return null;
            }
        }

        /// <inheritdoc />
        public async Task<PlayerOpenBetsLotto?> GetPlayerOpenLottos(int userId, int page = 0, int itemsPerPage = 50, CancellationToken cancellationToken = default)
        {
            var httpClient = _httpClientFactory.CreateClient(HttpClientsConstants.HTTP_CLIENT_PLAYER_HISTORY);
            // page and itemsPerPage pass straight through as page and recordsByPage with no range
            // check; the defaults give page=0&recordsByPage=50.
            var api = $"GetPlayerOpenBetsLotto?playerId={userId}&page={page}&recordsByPage={itemsPerPage}";

            var openBetsRsp = await httpClient.GetAsync(api, cancellationToken);
            if (openBetsRsp.IsSuccessStatusCode)
            {
                return await openBetsRsp.Content.ReadAsAsync<PlayerOpenBetsLotto>();
            }
            else
            {
                _logger.LogError("Error loading the open lottos for player: {playerId}. Error message: {errorMessage}", userId, $"{openBetsRsp.StatusCode} - {openBetsRsp.ReasonPhrase}");
                return null;
            }
        }
    }
}
