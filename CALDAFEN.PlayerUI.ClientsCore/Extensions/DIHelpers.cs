using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Account.Services;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Models;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Services;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Services.Calculation;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Services;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Global.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Services;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.Core.Models;
using CALDAFEN.PlayerUI.SDK.Core.Services;
using CALDAFEN.PlayerUI.SDK.DTO.Models;

using EventModel = CALDAFEN.PlayerUI.ClientsCore.Events.Models.Event;
using SDKEvent = CALDAFEN.PlayerUI.SDK.DTO.Models.Event;

namespace CALDAFEN.PlayerUI.ClientsCore.Extensions;

/// <summary>
/// Helper extension methods for registering profile data and metadata-related 
/// services into the dependency injection container.
/// </summary>
public static class DIHelpers
{
    /// <summary>
    /// Registers the parlay builder service into the dependency injection container.
    /// </summary>
    /// <param name="services">The service collection to add the builder to.</param>
    /// <returns>The updated service collection.</returns>
    public static IServiceCollection AddParlayBuilder(this IServiceCollection services)
    {
        // The builder is transient so each resolution gets fresh state, while the criteria set is
        // scoped and shared within one scope.
        services.AddTransient<IParlayBuilder, ParlayBuilder>();
        services.AddScoped<IParlayCriteriaSet, ParlayCriteriaSet>();

        return services;
    }

    /// <summary>
    /// Registers a custom parlay criteria implementation into the service collection.
    /// </summary>
    /// <typeparam name="TParlayCriteria">
    /// The type implementing <see cref="IParlayCriteria"/>.
    /// </typeparam>
    /// <param name="services">The service collection to add the criteria to.</param>
    /// <returns>The updated service collection.</returns>
    public static IServiceCollection AddParlayCriteria<TParlayCriteria>(this IServiceCollection services)
        where TParlayCriteria : IParlayCriteria
    {
        // Registered as transient so several criteria types can be added; resolving
        // IEnumerable<IParlayCriteria> yields all of them in registration order.
        services.AddTransient(typeof(IParlayCriteria), typeof(TParlayCriteria));

        return services;
    }

    /// <summary>
    /// Registers event-related sportsbook services into the dependency injection container.
    /// These services provide odds access, event handling, and odd movement tracking.
    /// </summary>
    /// <param name="services">The service collection used for dependency registration.</param>
    /// <returns>The same <see cref="IServiceCollection"/> instance for chaining.</returns>
    public static IServiceCollection AddEventsDataServices(this IServiceCollection services)
    {
        services.AddScoped<IOddsService<SDKEvent>, OddsService>();

        services.AddScoped<IEventService, EventService>();
        services.AddScoped<IOddVariationCalculator, OddVariationCalculator>();
        services.AddScoped<IOddMovementService, OddMovementService>();

        return services;
    }

    /// <summary>
    /// Registers account balance services into the dependency injection container.
    /// This is part of the sportsbook client core infrastructure.
    /// </summary>
    /// <param name="services">The service collection used for dependency registration.</param>
    /// <returns>The same <see cref="IServiceCollection"/> instance for chaining.</returns>
    public static IServiceCollection AddPlayerBalance(this IServiceCollection services)
    {
        // Two balance services are registered: the SDK one over the raw DTO and the account one
        // over the client model, resolved through different interfaces.
        services.AddScoped<IPlayerBalanceService<SDK.DTO.Models.PlayerBalance>, SDK.Core.Services.PlayerBalanceService>();
        services.AddScoped<IPlayerBalanceService, Account.Services.PlayerBalanceService>();

        return services;
    }

    /// <summary>
    /// Registers all player metadata related services in the dependency injection container.
    /// This includes the line profile, wager type, game type and buy point stores,
    /// and the services for fetching player metadata.
    /// </summary>
    /// <param name="services">The <see cref="IServiceCollection"/> to register services with.</param>
    /// <returns>The same <see cref="IServiceCollection"/> instance for chaining.</returns>
    public static IServiceCollection AddPlayerMetadata(this IServiceCollection services)
    {
        // These stores are scoped, so every consumer in the same scope sees the same store
        // instance.
        services.AddScoped<ILineProfileStore, PlayerProfileStore>();
        services.AddScoped<IWagerTypesStore, WagerTypesStore>();
        services.AddScoped<IGameTypesStore, GameTypesStore>();
        services.AddScoped<IBuyPointStore, BuyPointStore>();

        // Metadata services are transient, unlike the stores they sit beside, so each resolution
        // gets a new instance.
        services.AddTransient<SDK.Core.Contracts.IPlayerMetadataService<SDK.DTO.Models.PlayerMetadata>, SDK.Core.Services.PlayerMetadataService>();
        services.AddTransient<IPlayerMetadataService, Account.Services.PlayerMetadataService>();

        return services;
    }

    /// <summary>
    /// Registers all push notification hub-related services and configuration.
    /// This includes configuration loading, hub connection factories, access token provider, and
    /// push notification receivers for receiving real-time updates from the backend.
    /// </summary>
    /// <typeparam name="TConfigProvider">
    /// A custom configuration provider that implements <see cref="IHubConfigurationProvider"/>,
    /// used for hub connection configuration.
    /// </typeparam>
    /// <param name="services">The <see cref="IServiceCollection"/> to register services with.</param>
    /// <returns>The same <see cref="IServiceCollection"/> instance for chaining.</returns>
    public static IServiceCollection AddPushNotificationHubs<TConfigProvider>(this IServiceCollection services)
        where TConfigProvider : IHubConfigurationProvider
    {
        // Retrieve the application's configuration from DI
        var configuration = services.BuildServiceProvider().GetRequiredService<IConfiguration>();

        // Register the config provider implementation for hub connection logic
        services.AddTransient(typeof(IHubConfigurationProvider), typeof(TConfigProvider));

        // Bind configuration sections to hub configuration option classes
        services.Configure<WagerHubConfiguration>(options =>
        {
            // A missing key becomes an empty string, so the options object is never null-valued
            // but may hold an empty url or pattern.
            options.ServerUrl = configuration["WagerHubConfiguration:ServerUrl"] ?? "";
            options.Pattern = configuration["WagerHubConfiguration:Pattern"] ?? "";
        });

        // The event and balance hubs read their own sections with the same two keys, so each hub
        // can point at a different server.
        services.Configure<EventHubConfiguration>(options =>
        {
            options.ServerUrl = configuration["EventHubConfiguration:ServerUrl"] ?? "";
            options.Pattern = configuration["EventHubConfiguration:Pattern"] ?? "";
        });

        services.Configure<PlayerBalanceHubConfiguration>(options =>
        {
            options.ServerUrl = configuration["PlayerBalanceHubConfiguration:ServerUrl"] ?? "";
            options.Pattern = configuration["PlayerBalanceHubConfiguration:Pattern"] ?? "";
        });

        // Register hub connection factories (transient = new instance per resolution)
        services.AddTransient<IHubFactory<WagerStateNotify[]>, WagerHubFactory>();
        // Each factory is keyed by its payload type, so consumers resolve IHubFactory<T> for the
        // message they expect.
        services.AddTransient<IHubFactory<SDKEvent>, EventHubFactory>();
        services.AddTransient<IHubFactory<BalanceChangeMessage>, PlayerBalanceHubFactory>();

        // Register access token provider
        services.AddTransient<IHubAccessTokenProvider, HubAccessTokenProvider>();

        // Register push notification receivers for different hub events
        services.AddKeyedScoped<IPushNotificationReceiver<EventModel>, BasicEventPushNotificationReceiver>(BasicEventPushNotificationReceiver.ServiceKey);
        // This unkeyed registration is what a plain IPushNotificationReceiver<EventModel> resolves
        // to; the basic receiver is reachable only by its key, so both can coexist without one
        // replacing the other.
        services.AddScoped<IPushNotificationReceiver<EventModel>, EnqueuedDelayedEventPushNotificationReceiver>();
        // Receivers are scoped so a subscription lives as long as its scope.
        services.AddScoped<IPushNotificationReceiver<Account.Models.PlayerBalance>, PlayerBalancePushNotificationReceiver>();
        services.AddScoped<IPushNotificationReceiver<SDK.DTO.Models.WagerStateNotify[]>, WageringPushNotificationReceiver>();

        // Configure push notification settings (e.g., live events enabled/disabled)
        services.Configure<PushNotificationsSettings>(config =>
        {
            // GetValue<bool> yields false when the key is absent, so live event notifications stay
            // off unless configuration turns them on.
            config.AllowLiveEventsNotifications = configuration.GetValue<bool>("FeaturesSettings:AllowLive");
        });

        return services;
    }

    /// <summary>
    /// Registers wager bet calculation services and their specific implementations.
    /// This includes both calculation logic for each bet type and a general-purpose calculator
    /// that delegates requests to the appropriate implementation.
    /// </summary>
    /// <param name="services">
    /// The <see cref="IServiceCollection"/> used to register dependencies in the application's DI container.
    /// </param>
    /// <returns>
    /// The same <see cref="IServiceCollection"/> instance for chaining.
    /// </returns>
    public static IServiceCollection AddBetCalculation(this IServiceCollection services)
    {
        // One calculation per bet type; the general calculator is registered last and its
        // implementations are resolved by bet type.
        services.AddTransient<IBetCalculation<StraightBet>, StraightBetCalculation>();
        services.AddTransient<IBetCalculation<ParlayBet>, ParlayBetCalculation>();
        services.AddTransient<IBetCalculation<RoundRobinBet>, RoundRobinBetCalculation>();
        services.AddTransient<IBetCalculation<TeaserBet>, TeaserBetCalculation>();
        services.AddTransient<IBetCalculation<IfBet>, IfBetCalculation>();
        services.AddTransient<IBetCalculator, BetCalculator>();

        return services;
    }
}
