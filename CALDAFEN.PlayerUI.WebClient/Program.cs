/*
 * Starts the Blazor WebAssembly client. It registers the root components and every service through
 * AddWebClientServices, builds the host, loads the app settings, and applies any culture saved in
 * secure storage, all before running the host. AddWebClientServices is an extension method, so
 * another container can be built from the same registrations. Sign-in state lives in singletons
 * (lock, user service, token service) with the storage under them, while the authentication state
 * provider and most page and betting services are scoped. Ten named HTTP clients share one base
 * address taken from ApiSettings:BaseAddress, and each sends its requests through
 * CheckTokenHandler.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using MudBlazor.Services;
using CALDAFEN.PRIVETIX.Engine.Service.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Services;
using CALDAFEN.PlayerUI.ClientsCore.Betting.Services.ParlayCriteria;
using CALDAFEN.PlayerUI.ClientsCore.CommonPages.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.CommonPages.Services;
using CALDAFEN.PlayerUI.ClientsCore.DialogComponents.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.DialogComponents.Services;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Services;
using CALDAFEN.PlayerUI.ClientsCore.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Global.Services;
using CALDAFEN.PlayerUI.ClientsCore.Handlers;
using CALDAFEN.PlayerUI.ClientsCore.Localization.Services;
using CALDAFEN.PlayerUI.ClientsCore.MapperProfiles;
using CALDAFEN.PlayerUI.ClientsCore.Providers;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Helpers;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Models;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Services;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.UserState.Services;
using CALDAFEN.PlayerUI.SDK.Core.Helpers;
using CALDAFEN.PlayerUI.SDK.DTO.Models;
using CALDAFEN.PlayerUI.WebClient;
using CALDAFEN.PlayerUI.WebClient.Helpers;
using SdkContracts = CALDAFEN.PlayerUI.SDK.Core.Contracts;
using SdkServices = CALDAFEN.PlayerUI.SDK.Core.Services;

// CreateDefault already loads configuration, including the appsettings files served with the app,
// so builder.Configuration is filled when it is passed below.
var builder = WebAssemblyHostBuilder.CreateDefault(args);
// App renders into the element with id "app". HeadOutlet adds page head content after the existing
// children of the head element.
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

// Every registration has to happen here, because the service collection can no longer change after
// Build.
builder.Services.AddWebClientServices(builder.Configuration);

var host = builder.Build();

// This is awaited before RunAsync, so the settings are in place before the first page renders.
await host.Services.GetRequiredService<IAppSettingsService>().InitializeAsync();

// Blazor loads the texts (satellite resources) of the culture current when the host runs.
var culture = await host.Services.GetRequiredService<ISecureStorageService>().GetValueAsync<string>(Constants.CULTURE_STORAGEKEY);
// Only a non-empty stored value changes the culture. With nothing stored, the default culture
// stays.
if (!string.IsNullOrEmpty(culture))
    LocalizationManager.SetCulture(culture);

await host.RunAsync();

namespace CALDAFEN.PlayerUI.WebClient
{
    /// <summary>
    /// The registrations of the start, apart so the tests build the same container.
    /// </summary>
    public static class ProgramServices
    {
        /// <summary>
        /// Everything the pages, components and services inject.
        /// </summary>
        public static void AddWebClientServices(this IServiceCollection services, IConfiguration configuration)
        {
            // TryAdd keeps any IConfiguration already registered and adds this instance only when
            // none is there.
            services.TryAddSingleton(configuration);

            services.AddMudServices();
            // The token and user services are shared with the HTTP handlers' own scope, so they and
            // the storage under them are singletons (registered first: Blazored only tries to add).
            services.AddBlazoredLocalStorageAsSingleton();
            services.AddBasicSecureLocalStorage();
            services.AddLocalization();
            // AddAuthorizationCore supplies the authorization services AuthorizeView needs.
            // AddCascadingAuthenticationState gives every component the authentication state
            // without wrapping the app in CascadingAuthenticationState.
            services.AddAuthorizationCore();
            services.AddCascadingAuthenticationState();

            // Signed-in state
            services.AddSingleton<IAuthenticationLock, AuthenticationLock>();
            // There is one user service for the whole app, so its state and events are shared by
            // everything that injects it, including the token service below.
            services.AddSingleton<IUserService, UserService>();
            // Depends on the secure storage and the user service, and logs out through the user
            // service once the stored token has expired or cannot be read.
            services.AddSingleton<ITokenService, TokenService>();
            // Registered under the framework's AuthenticationStateProvider type so AuthorizeView
            // and the cascading state use it. In WebAssembly a scoped service lives as long as the
            // app, so its subscription to the singleton user service lasts as long too.
            services.AddScoped<AuthenticationStateProvider, UserAuthenticationStateProvider>();

            // Settings and UI services
            services.Configure<SiteInfoSettingsOptions>(configuration.GetSection("SiteInfoSettings"));
            // Each Configure binds a configuration section to an options type read through
            // IOptions. A missing section leaves the option class's defaults in place.
            services.Configure<LayoutSettingsOptions>(configuration.GetSection("LayoutSettings"));
            services.Configure<TeaserOptions>(configuration.GetSection("TeaserOptions"));
            services.AddScoped<IAppSettingsService, AppSettingsService>();
            services.AddScoped<IDialogManager, DialogManager>();
            services.AddScoped<IUrlQueryService, UrlQueryService>();

            // Backend clients: the 10 named clients of the SDK, all with the token handler
            var apiBaseAddress = new Uri(configuration["ApiSettings:BaseAddress"]!);
            // AddHttpMessageHandler resolves the handler from the container when a client's
            // pipeline is built, so it must be registered. Being transient, each pipeline gets its
            // own instance.
            services.AddTransient<CheckTokenHandler>();
            // The array names 10 constants, so exactly 10 clients are configured. A name left out
            // would come from the factory with default settings, with no base address and no token
            // handler.
            foreach (var clientName in new[]
            {
                HttpClientsConstants.HTTP_CLIENT_WAGERING, HttpClientsConstants.HTTP_CLIENT_EVENTS,
                HttpClientsConstants.HTTP_CLIENT_DEFAULT_PROFILE_METADATA, HttpClientsConstants.HTTP_CLIENT_PLAYER_METADATA,
                HttpClientsConstants.HTTP_CLIENT_PLAYER_METADATA_UPDATE, HttpClientsConstants.HTTP_CLIENT_PLAYER_HISTORY,
                HttpClientsConstants.HTTP_CLIENT_PLAYER_BALANCE, HttpClientsConstants.HTTP_CLIENT_THIRD_PART,
                HttpClientsConstants.HTTP_CLIENT_THIRD_PART_RECAPTCHA, HttpClientsConstants.HTTP_CLIENT_DEFAULT_PROFILE_METADATA_RECAPTCHA
            })
            {
                // All clients share the one Uri built from ApiSettings:BaseAddress, and a missing
                // setting makes new Uri throw before this loop runs. Relative request paths
                // resolve against the base by Uri rules, so a base path without a trailing slash
                // loses its last segment.
                services.AddHttpClient(clientName, client => client.BaseAddress = apiBaseAddress)
                    .AddHttpMessageHandler<CheckTokenHandler>();
            }

            // Scans the assembly holding EventProfile for mapping profiles. The empty action adds
            // no further configuration.
            services.AddAutoMapper(_ => { }, typeof(EventProfile).Assembly);
            services.AddPRIVETIXEngineServices();
            // This is an open generic registration: each closed ICache<K,V> asked for gets its own
            // InMemoryCache<K,V>, one per scope.
            services.AddScoped(typeof(ICache<,>), typeof(InMemoryCache<,>));

            // ClientsCore services
            services.AddEventsDataServices();
            services.AddPlayerBalance();
            services.AddPlayerMetadata();
            services.AddPushNotificationHubs<HubConfigurationProvider>();
            services.AddBetCalculation();
            services.AddParlayBuilder();
            services.AddParlayCriteria<NotGameTypeLimitParlayCriteria>();
            services.AddParlayCriteria<NotHandicapLinesParlayCriteria>();
            services.AddParlayCriteria<NotLiveWithPregameParlayCriteria>();
            services.AddParlayCriteria<NotParlayLiveIfDisabledParlayCriteria>();
            services.AddParlayCriteria<NotPropositionsParlayCriteria>();
            services.AddParlayCriteria<NotSameEventInLiveParlayCriteria>();
            services.AddParlayCriteria<NotSideToSideParlayCriteria>();
            services.AddParlayCriteria<NotSpreadAndMoneyLineParlayCriteria>();

            // SDK and client services that no extension registers
            services.AddScoped<SdkContracts.IPlayerHistoryService, SdkServices.PlayerHistoryService>();
            services.AddScoped<SdkContracts.IThirdPartyService, SdkServices.ThirdPartyService>();
            // Registered only for the closed interface with CreateWagerRequest[], so no other type
            // argument resolves to WageringService.
            services.AddScoped<SdkContracts.IWageringService<CreateWagerRequest[]>, SdkServices.WageringService>();
            // The SDK and ClientsCore have contracts and services with the same short names in
            // different namespaces. The SdkContracts and SdkServices aliases and the full names
            // here keep each registration bound to the intended type.
            services.AddScoped<IPlayerHistoryService, CALDAFEN.PlayerUI.ClientsCore.Account.Services.PlayerHistoryService>();
            services.AddScoped<CALDAFEN.PlayerUI.ClientsCore.ThirdParty.Contracts.IThirdPartyService, CALDAFEN.PlayerUI.ClientsCore.ThirdParty.Services.ThirdPartyService>();
            // Transient, so each injection gets a new validator.
            services.AddTransient<IPasswordValidator, CALDAFEN.PlayerUI.ClientsCore.Account.Services.PasswordValidator>();
            services.AddScoped<ILineDescriptionGenerator, LineDescriptionGenerator>();
            services.AddScoped<IBettingService, BettingService>();
            services.AddScoped<IBettingHistoryService, BettingHistoryService>();
            services.AddScoped<IMyBetsActiveService, MyBetsActiveService>();
            services.AddScoped<IOpenBetsProvider, OpenBetsProvider>();
            services.AddScoped<IBetslipStraightService, BetslipStraightService>();
            services.AddScoped<IIfBetService, IfBetService>();
            services.AddScoped<IReverseService, ReverseService>();
            services.AddScoped<IRoundRobinService, RoundRobinService>();
            services.AddScoped<ITeaserService, TeaserService>();
            services.AddScoped<IBetslipFillOpenService, BetslipFillOpenService>();
            // Six pairs follow, one per betslip service type. The generic argument of
            // IValidBetsProvider picks which provider a consumer receives.
            services.AddScoped<IValidBetsProvider<IBetslipStraightService>, ValidStraightBetProvider>();
            services.AddScoped<IValidBetsProvider<IIfBetService>, ValidIfBetProvider>();
            services.AddScoped<IValidBetsProvider<IReverseService>, ValidReverseProvider>();
            services.AddScoped<IValidBetsProvider<IRoundRobinService>, ValidRoundRobinBetsProvider>();
            services.AddScoped<IValidBetsProvider<ITeaserService>, ValidTeaserProvider>();
            services.AddScoped<IValidBetsProvider<IBetslipFillOpenService>, FillOpenValidBetsProvider>();
            // Bound from the WageringFlowSettings section in the same way as the options above.
            services.Configure<CALDAFEN.PlayerUI.ClientsCore.Betting.Models.WageringFlowSettings>(configuration.GetSection("WageringFlowSettings"));
            services.AddScoped<IWageringFlowStateContainer, WageringFlowStateContainer>();
            // IBettingManager<T> resolves to BettingManager<T> for whatever T is requested, with
            // one instance per scope for each T.
            services.AddScoped(typeof(IBettingManager<>), typeof(BettingManager<>));
        }
    }
}
