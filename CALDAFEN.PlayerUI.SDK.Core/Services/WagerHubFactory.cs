/*
 * Builds a WagerHub on each GetHub call from the WagerHubConfiguration returned by the
 * configuration provider and the injected token provider. A failure during the configuration
 * lookup or the construction is logged with its message and rethrown, so callers still get the
 * original exception.
 */
using Microsoft.Extensions.Logging;
using System;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

namespace CALDAFEN.PlayerUI.SDK.Core.Services;

public class WagerHubFactory : IHubFactory<WagerStateNotify[]>
{
    private readonly IHubConfigurationProvider _configurationProvider;
    private readonly IHubAccessTokenProvider _hubAccessTokenProvider;
    private readonly ILogger _logger;

    public WagerHubFactory(IHubConfigurationProvider configurationProvider, IHubAccessTokenProvider hubAccessTokenProvider, ILogger<WagerHubFactory> logger)
    {
        _configurationProvider = configurationProvider;
        _hubAccessTokenProvider = hubAccessTokenProvider;
        _logger = logger;
    }

    public IHub<WagerStateNotify[]> GetHub()
    {
        try
        {
            // A new instance is created on every call; callers that need one shared hub must keep
            // the result.
            return new WagerHub(_configurationProvider.GetConfiguration<WagerHubConfiguration>(), _hubAccessTokenProvider);
        }
        catch (Exception ex)
        {
            _logger.LogError("Error while creating the wager hub. Error message: {errorMessage}", ex.Message);
            // A bare throw keeps the original exception and its stack trace.
            throw;
        }
    }
}
