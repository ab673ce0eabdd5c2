/*
 * Builds a new EventHub on each GetHub call, reading EventHubConfiguration from the configuration
 * provider and passing along the injected token provider. Any failure while reading configuration
 * or constructing the hub is logged with its message and then rethrown.
 */
using Microsoft.Extensions.Logging;
using System;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Services
{
    public class EventHubFactory : IHubFactory<Event>
    {
        private readonly IHubConfigurationProvider _configurationProvider;
        private readonly IHubAccessTokenProvider _hubAccessTokenProvider;
        private readonly ILogger<EventHubFactory> _logger;

        public EventHubFactory(IHubConfigurationProvider configurationProvider, IHubAccessTokenProvider hubAccessTokenProvider, ILogger<EventHubFactory> logger)
        {
            _configurationProvider = configurationProvider;
            _hubAccessTokenProvider = hubAccessTokenProvider;
            _logger = logger;
        }

        public IHub<Event> GetHub()
        {
            try
            {
                var config = _configurationProvider.GetConfiguration<EventHubConfiguration>();
                // The connection is only built here, not started, so the caller must call
                // StartAsync on the returned hub.
                return new EventHub(config, _hubAccessTokenProvider);
            }
            catch (Exception e)
            {
                _logger.LogError("Error while creating the event hub. Error message: {errorMessage}", e.Message);
                // A bare throw keeps the original exception and stack trace for the caller after
                // logging.
                throw;
            }
        }
    }
}
