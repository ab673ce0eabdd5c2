using Microsoft.Extensions.Logging;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Services
{
    /// <summary>
    /// This class represents a factory for creating instances of <see cref="IHub<BalanceChangeMessage>"/> for the player balance.
    /// </summary>
    /// <remarks>
    /// This factory uses an <see cref="IHubConfigurationProvider"/> to retrieve the hub configuration for the player balance,
    /// and an <see cref="IHubAccessTokenProvider"/> to retrieve the access token for the hub.
    /// </remarks>
    public class PlayerBalanceHubFactory : IHubFactory<BalanceChangeMessage>
    {
        private readonly IHubConfigurationProvider _configurationProvider;
        private readonly IHubAccessTokenProvider _hubAccessTokenProvider;
        private readonly ILogger<PlayerBalanceHubFactory> _logger;

        public PlayerBalanceHubFactory(IHubConfigurationProvider configurationProvider, IHubAccessTokenProvider hubAccessTokenProvider, ILogger<PlayerBalanceHubFactory> logger)
        {
            _configurationProvider = configurationProvider;
            _hubAccessTokenProvider = hubAccessTokenProvider;
            _logger = logger;
        }
        /// <inheritdoc />
        public IHub<BalanceChangeMessage> GetHub()
        {
            // A new hub is built on every call, so each caller gets its own connection object
            // rather than a shared one.
            try
            {
                return new PlayerBalanceHub(_configurationProvider.GetConfiguration<PlayerBalanceHubConfiguration>(), _hubAccessTokenProvider);
            }
            catch (Exception ex)
            {
                // Only the message is logged; the rethrow keeps the original stack trace for the
                // caller.
                _logger.LogError("Error while creating the player balance hub. Error message: {errorMessage}", ex.Message);
                throw;
            }
        }
    }
}
