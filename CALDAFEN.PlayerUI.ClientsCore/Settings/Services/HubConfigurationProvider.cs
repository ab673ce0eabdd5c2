using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Models;

namespace CALDAFEN.PlayerUI.ClientsCore.Settings.Services;

/// <summary>
/// Hands the hubs the options that AddPushNotificationHubs binds from the *HubConfiguration
/// sections.
/// </summary>
public class HubConfigurationProvider(IServiceProvider serviceProvider) : IHubConfigurationProvider
{
    public T GetConfiguration<T>() where T : HubConfiguration =>
        serviceProvider.GetRequiredService<IOptions<T>>().Value;
}
