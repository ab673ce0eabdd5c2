using System.Text;
using System.Text.Json;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Account.Services;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Services;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Services.ParlayCriteria;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Enums;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Events.Services;
using CALDAFEN.PlayerUI.ClientsCore.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Global.Services;
using CALDAFEN.PlayerUI.ClientsCore.Handlers;
using CALDAFEN.PlayerUI.ClientsCore.MapperProfiles;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Services;
using CALDAFEN.PlayerUI.ClientsCore.ThirdParty.Contracts;
using CALDAFEN.PRIVETIX.Engine.Service.Extensions;
using CALDAFEN.PlayerUI.SDK.Core.Helpers;
using BackendStandIn;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Sdk = CALDAFEN.PlayerUI.SDK;

namespace CALDAFEN.PlayerUI.Tests.ClientsCore;

/// <summary>
/// The services of 002 joined as the web client's start joins them, against the stand-in backend.
/// </summary>
public sealed class ClientsCoreHost : IAsyncDisposable
{
    private readonly WebApplication _backend;
    private readonly ServiceProvider _provider;
    private readonly AsyncServiceScope _scope;

    public TestTokenService Tokens { get; } = new();
    public TestUserService Users { get; } = new();
    public IServiceProvider Services => _scope.ServiceProvider;
    public string Root { get; }

    public static async Task<ClientsCoreHost> StartAsync()
    {
        WebApplication backend = StandIn.Build(["--urls=http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning"]);
        await backend.StartAsync();
        return new ClientsCoreHost(backend);
    }

    private ClientsCoreHost(WebApplication backend)
    {
        _backend = backend;
        Root = backend.Urls.First() + "/";
        var services = new ServiceCollection();
        services.AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["EventHubConfiguration:ServerUrl"] = Root, ["EventHubConfiguration:Pattern"] = "hubs/events",
            ["WagerHubConfiguration:ServerUrl"] = Root, ["WagerHubConfiguration:Pattern"] = "hubs/wagers",
            ["PlayerBalanceHubConfiguration:ServerUrl"] = Root, ["PlayerBalanceHubConfiguration:Pattern"] = "hubs/balance",
            ["FeaturesSettings:AllowLive"] = "true",
        }).Build());
        services.AddLogging();
        services.AddAutoMapper(cfg => { }, typeof(WagerProfile).Assembly);
        services.AddPRIVETIXEngineServices();

        // What the web client implements (see Fakes.cs).
        services.AddSingleton<ITokenService>(Tokens);
        services.AddSingleton<IUserService>(Users);
        services.AddSingleton<IAuthenticationLock, TestAuthenticationLock>();
        services.AddSingleton<ISecureStorageService, TestSecureStorage>();
        services.AddSingleton<NavigationManager, TestNavigationManager>();

        services.AddTransient<CheckTokenHandler>();
        foreach (var name in typeof(HttpClientsConstants).GetFields().Select(field => (string)field.GetValue(null)!))
            services.AddHttpClient(name, client => client.BaseAddress = new Uri(Root)).AddHttpMessageHandler<CheckTokenHandler>();

        // 002's own registrations.
        services.AddBetCalculation();
        services.AddParlayBuilder();
        services.AddParlayCriteria<NotHandicapLinesParlayCriteria>();
        services.AddParlayCriteria<NotGameTypeLimitParlayCriteria>();
        services.AddParlayCriteria<NotLiveWithPregameParlayCriteria>();
        services.AddParlayCriteria<NotParlayLiveIfDisabledParlayCriteria>();
        services.AddParlayCriteria<NotPropositionsParlayCriteria>();
        services.AddParlayCriteria<NotSameEventInLiveParlayCriteria>();
        services.AddParlayCriteria<NotSideToSideParlayCriteria>();
        services.AddParlayCriteria<NotSpreadAndMoneyLineParlayCriteria>();
        services.AddEventsDataServices();
        services.AddPlayerMetadata();
        services.AddPlayerBalance();
        services.AddPushNotificationHubs<TestHubConfigurationProvider>();

        // Registered by nothing in 002: the host's part.
        services.AddScoped(typeof(ICache<,>), typeof(InMemoryCache<,>));
        services.AddScoped<IStorageSyncCoordinator, StorageSyncCoordinator>();
        services.AddScoped<ILineDescriptionGenerator, LineDescriptionGenerator>();
        services.AddScoped<Sdk.Core.Contracts.IThridPartyService, Sdk.Core.Services.ThirdPartyService>();
        services.AddScoped<IThirdPartyService, CALDAFEN.PlayerUI.ClientsCore.ThirdParty.Services.ThirdPartyService>();
        services.AddScoped<IBetslipStraightService, BetslipStraightService>();
        services.AddScoped<IRoundRobinService, RoundRobinService>();
        services.AddScoped<ITeaserService, TeaserService>();
        services.AddScoped<IIfBetService, IfBetService>();
        services.AddScoped<IReverseService, ReverseService>();
        services.AddScoped<IPasswordValidator, PasswordValidator>();
        services.Configure<TeaserOptions>(options => options.AllowedSports = ["NFL", "CFB", "NBA", "CBB"]);

        _provider = services.BuildServiceProvider();
        _scope = _provider.CreateAsyncScope();
    }

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    /// <summary>
    /// Signs a player in as the web client does: token, user, metadata, then the stores.
    /// </summary>
    public async Task<PlayerMetadata> SignInAsync(string username, string password)
    {
        Tokens.AccessToken = await TestTokenService.SignInAsync(Root, username, password);
        var payload = Tokens.AccessToken.Split('.')[1].Replace('-', '+').Replace('_', '/');
        var claims = JsonDocument.Parse(Convert.FromBase64String(payload.PadRight((payload.Length + 3) / 4 * 4, '='))).RootElement;
        var user = new User { Id = int.Parse(claims.GetProperty("sub").GetString()!), AgentId = int.Parse(claims.GetProperty("agent").ToString()), Username = username };

        var metadata = await Get<IPlayerMetadataService>().GetMetadataAsync(user.Id);
        (user.Metadata, user.Name, user.LastName, user.Title) = (metadata, metadata.Name, metadata.LastName, metadata.Title);
        var settings = new UserSettings { Currency = metadata.Currency, Language = metadata.Language, LineStyle = metadata.LineStyle, MLBLine = metadata.MLBLine ?? 'N', TimeZone = metadata.TimeZoneId };

        var wagerTypes = Get<IWagerTypesStore>();
        wagerTypes.SetWagerTypes(metadata.BetType);
        wagerTypes.SetWagerRangeValue(metadata.MinWager, metadata.MaxWager);
        wagerTypes.SetUseDecimals(metadata.UseDecimals);
        wagerTypes.SetRoundType(metadata.RoundType);
        wagerTypes.SetPlayerLiveProfile(metadata.LineProfile.PlayerLiveProfile!);
        Get<IGameTypesStore>().SetGameTypes(metadata.GameTypesLimits);
        Get<ILineProfileStore>().SetLineProfile(metadata.LineProfile);
        var buyPoints = Get<IBuyPointStore>();
        buyPoints.SetPlayerProfileStraightLimit(metadata.PlayerProfileStraightLimit);
        buyPoints.SetPlayerProfileGameType(metadata.PlayerProfileGameType);
        buyPoints.SetLineTypeId(metadata.LineTypeId);
        buyPoints.SetBuyPointsInPeriods(metadata.BuyPointsInPeriods);

        Users.SetState(new AuthState { IsAuthenticated = true, LoggedUser = user, UserSettings = settings });
        return metadata;
    }

    /// <summary>
    /// An odd of an event as the event pages show it (markets linked to fixtures and odds).
    /// </summary>
    public async Task<Odd> OddAsync(uint eventId, ulong marketId, OddSide side)
    {
        var manager = await Get<IEventService>().GetEventAsync(eventId);
        var fixture = manager.GetFixture(manager.GetMarkets().Single(market => market.Id == marketId).FixtureId);
        return fixture.Markets!.Single(market => market.Id == marketId).Odds!.Single(odd => odd.Side == side);
    }

    public async ValueTask DisposeAsync()
    {
        await _scope.DisposeAsync();
        await _provider.DisposeAsync();
        await _backend.StopAsync();
        await _backend.DisposeAsync();
    }
}
