/*
 * Provides the shared StandInFixture, the bUnit setup other web client test classes reuse, the
 * sign-in and session tests, and an in-memory ISecureStorageService. StandInFixture starts one
 * StandInHost for each class that uses it and disposes it afterwards. UseWebClient builds the
 * program's own registrations from appsettings.json, with chosen URL settings pointed at that
 * host. Sign-in is replayed by navigating to a URL whose fragment carries an access token and an
 * escaped return path, then rendering UserManagerStateProvider and waiting for the authentication
 * lock to clear. The tests then read the services, storage and navigation to see what sign-in,
 * sign-out or a rejected token left behind.
 */
using System.Globalization;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using MudBlazor;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Account.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.LayoutComponents.Components;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Helpers;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.UserState.Components;
using CALDAFEN.PlayerUI.Tests.SdkCore;
using CALDAFEN.PlayerUI.WebClient;
using CALDAFEN.PlayerUI.WebClient.Layouts;
using CALDAFEN.PlayerUI.WebClient.Pages;
using CALDAFEN.PlayerUI.WebClient.Services;

namespace CALDAFEN.PlayerUI.Tests.WebClient;

/// <summary>
/// xUnit shares one instance across every test of a class that takes it through IClassFixture, so
/// players and bets changed by one test are seen by the next.
/// </summary>
public sealed class StandInFixture : IAsyncLifetime
{
    /// <summary>
    /// Null until InitializeAsync has run; xUnit awaits it before constructing the test class.
    /// </summary>
    public StandInHost StandIn { get; private set; } = null!;

    public async Task InitializeAsync() => StandIn = await StandInHost.StartAsync();

    public async Task DisposeAsync() => await StandIn.DisposeAsync();
}

/// <summary>
/// The web client's jobs with the program's own registrations (and its appsettings.json) against
/// the backend and sign-in stand-in. Only the browser's local storage is kept in memory.
/// </summary>
public sealed class WebClientJobTests : IClassFixture<StandInFixture>, IAsyncLifetime
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);
    private readonly BunitContext _context = new();
    private readonly StandInHost _standIn;

    public WebClientJobTests(StandInFixture fixture)
    {
        _standIn = fixture.StandIn;
        UseWebClient(_context, _standIn);
    }

    /// <summary>
    /// The program's own registrations and appsettings.json in a bUnit context, the API and the
    /// sign-in pointing at the stand-in (plus the given settings); local storage kept in memory.
    /// </summary>
    internal static void UseWebClient(BunitContext context, StandInHost standIn, params string[] standInUrlKeys) =>
        UseWebClient(context, standIn, standInUrlKeys, new());

    /// <summary>
    /// Writes the StandInHost's base URL under each key in standInUrlKeys plus the API and
    /// authority keys, overwriting any value the caller gave; the caller's dictionary is changed in
    /// place.
    /// </summary>
    internal static void UseWebClient(BunitContext context, StandInHost standIn, string[] standInUrlKeys, Dictionary<string, string?> settings)
    {
        // Only CurrentCulture is set, so numbers and dates format as en-US, e.g. a balance of 1000
        // shows as 1,000.00.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
        context.JSInterop.Mode = JSRuntimeMode.Loose;
        // bUnit stands placeholders in for authorization; the program's own are put back.
        context.Services.RemoveAll<IAuthorizationService>();
        context.Services.RemoveAll<IAuthorizationPolicyProvider>();
        foreach (var key in standInUrlKeys.Append("ApiSettings:BaseAddress").Append("AuthenticationSettings:Authority"))
            settings[key] = standIn.BaseUrl;
        context.Services.AddWebClientServices(new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "WebClient", "appsettings.json"))
            .AddInMemoryCollection(settings)
            .Build());
        // The last registration wins a single resolve, so pages get MemoryStorage while
        // BasicSecureStorageService stays reachable through GetServices.
        context.Services.AddSingleton<ISecureStorageService, MemoryStorage>();
    }

    public Task InitializeAsync() => Task.CompletedTask;

    public async Task DisposeAsync() => await _context.DisposeAsync();

    private IRenderedComponent<T> Render<T>(Action<ComponentParameterCollectionBuilder<T>>? parameters = null) where T : IComponent =>
        _context.Render(parameters);

    private T Get<T>() where T : notnull => _context.Services.GetRequiredService<T>();

    /// <summary>
    /// The parameterless page becomes BaseLayout's Body, so the header, footer and theme render
    /// around it.
    /// </summary>
    private IRenderedComponent<BaseLayout> RenderFrame<TPage>() where TPage : IComponent =>
        Render<BaseLayout>(layout => layout.Add(l => l.Body, body =>
        {
            body.OpenComponent<TPage>(0);
            body.CloseComponent();
        }));

    /// <summary>
    /// What the sign-in form's redirect does: the app is opened with the token in its fragment.
    /// </summary>
    private IRenderedComponent<UserManagerStateProvider> ReturnFromSignIn(string token, string state = "/")
    {
        // EscapeDataString turns / into %2F, so the default state gives state=%2F.
        Get<NavigationManager>().NavigateTo($"/#access_token={token}&token_type=Bearer&state={Uri.EscapeDataString(state)}");
        var provider = Render<UserManagerStateProvider>();
        // Polls until the lock is released, and fails once Wait has passed.
        provider.WaitForState(() => !Get<IAuthenticationLock>().IsLocked, Wait);
        return provider;
    }

    private async Task SignInAsync()
    {
        await _standIn.SignInAsync("player1", "pass1");
        ReturnFromSignIn(_standIn.Token!);
    }

    [Fact]
    public void Home_shows_the_frame_and_the_stand_in_events_with_their_odds()
    {
        var frame = RenderFrame<CALDAFEN.PlayerUI.WebClient.Pages.Index>();

        frame.WaitForAssertion(() =>
        {
            Assert.Contains("Green Bay Packers", frame.Markup);
            Assert.Contains("-115", frame.Markup);
        }, Wait);
        Assert.NotEmpty(frame.FindAll(".header .sign-in"));
        Assert.NotEmpty(frame.FindAll(".footer"));
    }

    [Fact]
    public async Task Sign_in_goes_to_the_sign_in_service_and_its_token_signs_the_player_in()
    {
        Get<NavigationManager>().NavigateTo("/my-bets");
        // Login navigates to the authority's authorize endpoint, carrying the current path
        // /my-bets as state so that the return brings it back.
        Get<IUserService>().Login();
        var authorize = Get<NavigationManager>().Uri;
        Assert.StartsWith($"{_standIn.BaseUrl}connect/authorize?redirect_uri=", authorize);
        Assert.EndsWith("&state=%2Fmy-bets", authorize);

        await _standIn.SignInAsync("player1", "pass1");
        ReturnFromSignIn(_standIn.Token!, "/my-bets");

        var userService = Get<IUserService>();
        Assert.True(userService.IsAuthenticated);
        Assert.Equal(1001, userService.User.Id);
        Assert.NotNull(userService.User.Metadata);
        // Sign-in also loads the wager types, not only the user.
        Assert.True(Get<IWagerTypesStore>().HasValue());
        Assert.EndsWith("/my-bets", Get<NavigationManager>().Uri);
        // The raw token must be kept in storage under the access token key.
        Assert.Equal(_standIn.Token, await Get<ISecureStorageService>().GetValueAsync<string>(Constants.ACCESS_TOKEN_STORAGEKEY));
    }

    [Fact]
    public async Task Header_shows_the_signed_in_player_and_balance()
    {
        await SignInAsync();

        var header = Render<Header>();

        header.WaitForAssertion(() =>
        {
            Assert.Equal(Get<IUserService>().GetFullName(), header.Find(".player-name").TextContent);
            Assert.Contains("1,000.00 USD", header.Find(".player-balance").TextContent);
        }, Wait);
    }

    [Fact]
    public void Dark_mode_switch_turns_the_theme_dark()
    {
        var frame = RenderFrame<Loading>();
        var theme = frame.FindComponent<MudThemeProvider>();
        // The theme starts light.
        Assert.False(theme.Instance.IsDarkMode);

        // Change(true) raises the switch input's change event, as a user toggle would.
        frame.Find(".dark-mode-switch input").Change(true);

        frame.WaitForAssertion(() => Assert.True(theme.Instance.IsDarkMode), Wait);
    }

    [Fact]
    public async Task Sign_out_lands_on_post_logout_which_returns_home()
    {
        await SignInAsync();
        var header = Render<Header>();

        // ClickAsync awaits the handler, so sign-out has finished when the assertions run.
        await header.Find(".sign-out").ClickAsync(new MouseEventArgs());

        var navigation = Get<NavigationManager>();
        Assert.EndsWith("/post-logout", navigation.Uri);
        Assert.False(Get<IUserService>().IsAuthenticated);
        Assert.Null(await Get<ISecureStorageService>().GetValueAsync<string>(Constants.ACCESS_TOKEN_STORAGEKEY));

        Render<PostLogout>();
        // PostLogout navigates home as soon as it renders.
        Assert.Equal(navigation.BaseUri, navigation.Uri);
    }

    [Fact]
    public async Task A_rejected_token_ends_the_session_with_the_timeout_toast()
    {
        await _standIn.SignInAsync("player1", "pass1");
        // Keeps the header, the payload and the final dot, replacing only the signature, so the
        // token still parses but fails signature checking.
        var forged = _standIn.Token![..(_standIn.Token!.LastIndexOf('.') + 1)] + "bad-signature";

        ReturnFromSignIn(forged);

        var navigation = Get<NavigationManager>();
        // The rejection happens asynchronously, so the URI is polled off the render thread every
        // 100 ms, for up to 100 tries or about 10 seconds.
        await Task.Run(async () =>
        {
            for (var i = 0; i < 100 && !navigation.Uri.EndsWith("/post-logout"); i++)
                await Task.Delay(100);
        });
        Assert.EndsWith("/post-logout", navigation.Uri);
        Assert.False(Get<IUserService>().IsAuthenticated);

        var frame = RenderFrame<PostLogout>();
        // Inside the frame, the post-logout page is expected to show the timeout message.
        frame.WaitForAssertion(() => Assert.Contains("Session timed out", frame.Markup), Wait);
    }

    [Fact]
    public async Task Storage_replaces_a_stored_value_that_does_not_read_as_the_asked_type()
    {
        // The program's own storage is picked out of all registrations, because a single resolve
        // returns MemoryStorage.
        var storage = _context.Services.GetServices<ISecureStorageService>().OfType<BasicSecureStorageService>().Single();
        await storage.SetValueAsync("page-size", "large");
        // Whatever string setItem received is returned by getItem for the same key, so the read
        // sees the value exactly as it was stored.
        var stored = (string)_context.JSInterop.VerifyInvoke("localStorage.setItem").Arguments[1]!;
        _context.JSInterop.Setup<string>("localStorage.getItem", "page-size").SetResult(stored);

        // A value stored from "large" does not read as int, so the factory's 20 is returned and
        // written over it, making two setItem calls in all.
        Assert.Equal(20, await storage.GetOrCreateAsync("page-size", () => Task.FromResult(20)));
        Assert.Equal(2, _context.JSInterop.Invocations["localStorage.setItem"].Count);
    }

    /// <summary>
    /// The browser's local storage, as the web client's storage service keeps it.
    /// </summary>
    internal sealed class MemoryStorage : ISecureStorageService
    {
        /// <summary>
        /// Values are kept as written, with no serialization, and reading one as a different type
        /// than was written throws InvalidCastException from the cast.
        /// </summary>
        private readonly Dictionary<string, object?> _values = [];

        public Task SetValueAsync<T>(string key, T value) { _values[key] = value; return Task.CompletedTask; }
        /// <summary>
        /// A missing key gives default(T), e.g. null for string.
        /// </summary>
        public Task<T?> GetValueAsync<T>(string key) => Task.FromResult(_values.TryGetValue(key, out var value) ? (T?)value : default);
        public async Task<T?> GetOrCreateAsync<T>(string key, Func<Task<T>> valueFactory) =>
            _values.ContainsKey(key) ? await GetValueAsync<T>(key) : (T?)(_values[key] = await valueFactory());
        public Task RemoveValueAsync(string key) { _values.Remove(key); return Task.CompletedTask; }
        /// <summary>
        /// Reads, then removes the key; a missing key gives default and removes nothing.
        /// </summary>
        public async Task<T?> PopValueAsync<T>(string key) { var value = await GetValueAsync<T>(key); _values.Remove(key); return value; }
    }
}
