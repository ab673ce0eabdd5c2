/*
 * Renders the web client's disclaimer, extra content, contact, more and third-party service pages
 * under bUnit. The services come from the program's own registrations, built from its shipped
 * appsettings.json plus per-test overrides. Pages that load content through JavaScript are driven
 * by reading the recorded JS call's arguments into a file name under the test output's WebClient
 * folder, then passing that file's text to the page's ContentLoaded callback. Service-page tests
 * first sign in on the StandInHost shared through StandInFixture. They hand the token to the app
 * in a URL fragment and render the page inside BaseLayout. UseWebClient has to run before a test's
 * first render.
 */
using System.Globalization;
using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.JSInterop;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Settings.Models;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.UserState.Components;
using CALDAFEN.PlayerUI.Tests.SdkCore;
using CALDAFEN.PlayerUI.WebClient;
using CALDAFEN.PlayerUI.WebClient.Layouts;
using CALDAFEN.PlayerUI.WebClient.Pages;

namespace CALDAFEN.PlayerUI.Tests.WebClient.Content;

/// <summary>
/// The content pages with the program's own registrations, its appsettings.json and the files it
/// ships under wwwroot; the third-party page against the backend stand-in. The browser's fetch of
/// those files and its local storage are played by the test.
/// </summary>
public sealed class ContentPagesTests : IClassFixture<StandInFixture>, IAsyncLifetime
{
    /// <summary>
    /// Upper bound for the WaitForAssertion and WaitForState polls, which retry until the async
    /// calls to the StandInHost have changed the markup.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);
    private readonly BunitContext _context = new();
    private readonly StandInHost _standIn;

    public ContentPagesTests(StandInFixture fixture)
    {
        _standIn = fixture.StandIn;
        // Loose mode makes unplanned JS calls return defaults instead of throwing, while still
        // recording them so VerifyInvoke can find getLocalizedDisclaimer and getExtraPageContent.
        JSInterop.Mode = JSRuntimeMode.Loose;
        // bUnit stands placeholders in for authorization; the program's own are put back.
        Services.RemoveAll<IAuthorizationService>();
        Services.RemoveAll<IAuthorizationPolicyProvider>();
        // en-US is the starting culture; the disclaimer theory switches it afterwards for its
        // Spanish case.
        UseCulture("en-US");
    }

    public Task InitializeAsync() => Task.CompletedTask;

    public async Task DisposeAsync() => await _context.DisposeAsync();

    private BunitServiceProvider Services => _context.Services;

    private BunitJSInterop JSInterop => _context.JSInterop;

    private IRenderedComponent<T> Render<T>(Action<ComponentParameterCollectionBuilder<T>>? parameters = null) where T : IComponent =>
        _context.Render(parameters);

    /// <summary>
    /// The culture the app starts in: the browser's language.
    /// </summary>
    private static void UseCulture(string name) =>
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo(name);

    /// <summary>
    /// Later configuration sources win, so each pair replaces the same key from appsettings.json;
    /// for example DisclaimerBaseKey set to content/no-such-disclaimer points the page at a file
    /// that does not exist. A key given twice makes ToDictionary throw.
    /// </summary>
    private void UseWebClient(params (string Key, string? Value)[] settings)
    {
        var configuration = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "WebClient", "appsettings.json"))
            .AddInMemoryCollection(settings.ToDictionary(s => s.Key, s => s.Value))
            .Build();
        Services.AddWebClientServices(configuration);
        // Registered after AddWebClientServices, so a single resolve of ISecureStorageService gets
        // the in-memory store instead of the program's own.
        Services.AddSingleton<ISecureStorageService, WebClientJobTests.MemoryStorage>();
    }

    /// <summary>
    /// What wwwroot/js/app.js's fetch gives: the web client's file, or "" when there is none.
    /// </summary>
    private static string Fetch(string url)
    {
        // The url is relative and is resolved against the copy of the web client's files in the
        // test output folder; a missing file yields an empty string, which the disclaimer shows as
        // not found and the extra page answers by going home.
        var path = Path.Combine(AppContext.BaseDirectory, "WebClient", url);
        return File.Exists(path) ? File.ReadAllText(path) : "";
    }

    private async Task<IRenderedComponent<Disclaimer>> OpenDisclaimerAsync()
    {
        var page = Render<Disclaimer>();
        // The loading placeholder must be present before the JS callback arrives, which shows the
        // content is not rendered synchronously.
        Assert.NotEmpty(page.FindAll(".loading"));
        // Argument 0 is the page's DotNetObjectReference; arguments 1 and 2 are joined with a dot
        // and .md is appended to form the file name.
        var call = JSInterop.VerifyInvoke("getLocalizedDisclaimer");
        var disclaimer = ((DotNetObjectReference<Disclaimer>)call.Arguments[0]!).Value;
        // ContentLoaded changes component state, so it runs through InvokeAsync on the renderer's
        // dispatcher.
        await page.InvokeAsync(() => disclaimer.ContentLoaded(Fetch($"{call.Arguments[1]}.{call.Arguments[2]}.md")));
        return page;
    }

    private async Task<IRenderedComponent<ExtraContentPage>> OpenExtraPageAsync(string contentId, Func<string, string> fetch)
    {
        // Navigating first sets the current URI to /extra/{id}, so a redirect by the page shows up
        // as a change to the base URI.
        Services.GetRequiredService<NavigationManager>().NavigateTo("/extra/" + contentId);
        var page = Render<ExtraContentPage>(p => p.Add(x => x.ContentId, contentId));
        var call = JSInterop.VerifyInvoke("getExtraPageContent");
        var extra = ((DotNetObjectReference<ExtraContentPage>)call.Arguments[0]!).Value;
        // Arguments 1 and 2 are concatenated with no separator, then the third argument and .html
        // are appended; the fetch delegate lets a test supply its own HTML instead of a shipped
        // file.
        await page.InvokeAsync(() => extra.ContentLoaded(fetch($"{call.Arguments[1]}{call.Arguments[2]}.{call.Arguments[3]}.html")));
        return page;
    }

    [Theory]
    [InlineData("en-US", "Rules", "House rules")]
    [InlineData("es-ES", "Reglas", "Reglas de la casa")]
    public async Task Disclaimer_shows_the_shipped_rules_in_the_current_language(string culture, string title, string heading)
    {
        UseWebClient();
        // The culture is switched before the page renders, so both the title and the fetched file
        // follow it.
        UseCulture(culture);

        var page = await OpenDisclaimerAsync();

        Assert.Equal(title, page.Find(".section-title").TextContent);
        Assert.Equal(heading, page.Find(".disclaimer-content h1").TextContent);
    }

    [Fact]
    public async Task Disclaimer_of_a_missing_key_shows_not_found()
    {
        UseWebClient(("SiteInfoSettings:DisclaimerBaseKey", "content/no-such-disclaimer"));

        var page = await OpenDisclaimerAsync();

        // With Fetch returning an empty string, the content block must be absent and the not-found
        // message shown in its place.
        Assert.Empty(page.FindAll(".disclaimer-content"));
        Assert.Contains("No rules found", page.Find(".not-found").TextContent);
    }

    [Fact]
    public async Task Extra_page_shows_the_shipped_html()
    {
        UseWebClient();

        var page = await OpenExtraPageAsync("about", Fetch);

        Assert.Equal("About us", page.Find(".extra-content h1").TextContent);
    }

    [Fact]
    public async Task Extra_page_that_is_missing_goes_home()
    {
        UseWebClient();

        // no-such-page has no shipped file, so Fetch returns an empty string and the page is
        // expected to navigate to the base URI.
        await OpenExtraPageAsync("no-such-page", Fetch);

        var navigation = Services.GetRequiredService<NavigationManager>();
        Assert.Equal(navigation.BaseUri, navigation.Uri);
    }

    [Fact]
    public async Task Extra_page_drops_scripts_of_the_html()
    {
        UseWebClient();

        // An uppercase SCRIPT tag whose body spans lines checks that removal ignores case and
        // crosses newlines, while both surrounding paragraphs survive.
        var page = await OpenExtraPageAsync("about", _ => "<p>Hi</p><SCRIPT type=\"text/javascript\">\nalert(1)\n</script><p>there</p>");

        Assert.Empty(page.FindAll("script"));
        Assert.Equal(2, page.FindAll(".extra-content p").Count);
    }

    [Fact]
    public void Contact_lists_the_configured_phones_and_social_links()
    {
        UseWebClient();
        var siteInfo = Services.GetRequiredService<IAppSettingsService>().SiteInfoSettings;
        // Asserting the lists are non-empty keeps the loops below from passing on an empty
        // appsettings section.
        Assert.NotEmpty(siteInfo.ContactPhone);
        Assert.NotEmpty(siteInfo.SocialMediaLinks);

        var page = Render<ContactPage>();

        foreach (var phone in siteInfo.ContactPhone)
            Assert.Equal(phone, page.Find($"a[href='tel:{phone}']").TextContent);
        foreach (var link in siteInfo.SocialMediaLinks)
        {
            var anchor = page.Find($"a[href='{link.Link}']");
            Assert.Equal(link.Title, anchor.TextContent);
            // The icon is searched under the anchor's parent element, not inside the anchor.
            Assert.NotNull(anchor.ParentElement!.QuerySelector(".social-link-icon svg"));
        }
    }

    [Fact]
    public void More_lists_the_configured_services_then_my_account()
    {
        UseWebClient();
        var configured = Services.GetRequiredService<IAppSettingsService>().FeaturesSettings.ThirdPartyServices;

        var links = Render<More>().FindAll("a.section-link");

        // The hrefs follow the configured id order, with /account appended last.
        Assert.Equal(configured.Select(id => "/services/" + id).Append("/account"), links.Select(a => a.GetAttribute("href")));
        // Labels come from GetThirdPartiesDefinitions for the same ids, so the comparison holds
        // only if it returns one definition per id in that order.
        Assert.Equal(ThirdPartyServices.GetThirdPartiesDefinitions(configured).Select(s => s.Label).Append("My account"),
            links.Select(a => a.QuerySelector(".section-name")!.TextContent));
    }

    /// <summary>
    /// The app opened on a service page, signed in as the sign-in form's redirect signs in (or not
    /// signed in), inside the program's frame.
    /// </summary>
    private async Task<IRenderedComponent<BaseLayout>> OpenServiceAsync(string serviceId, string? username, string? password,
        params (string Key, string? Value)[] settings)
    {
        // The API points at the StandInHost and extra settings are appended; repeating
        // ApiSettings:BaseAddress among them would make ToDictionary throw.
        UseWebClient([("ApiSettings:BaseAddress", _standIn.BaseUrl), .. settings]);
        var url = "/services/" + serviceId;
        // A null username skips sign-in and keeps the plain service path, so the page renders
        // signed out.
        if (username is not null)
        {
            await _standIn.SignInAsync(username, password!);
            // The token arrives in the fragment as if from the sign-in redirect, and state carries
            // the escaped return path, e.g. /services/live-casino becomes
            // %2Fservices%2Flive-casino.
            url = $"/#access_token={_standIn.Token}&token_type=Bearer&state={Uri.EscapeDataString(url)}";
        }
        Services.GetRequiredService<NavigationManager>().NavigateTo(url);

        // The page is rendered as BaseLayout's Body so that the layout's full-width class and menu
        // can be checked around it; 0 and 1 are render-tree sequence numbers.
        return Render<BaseLayout>(layout => layout.Add(l => l.Body, body =>
        {
            body.OpenComponent<ThirdPartyServicesPage>(0);
            body.AddComponentParameter(1, nameof(ThirdPartyServicesPage.ServiceId), serviceId);
            body.CloseComponent();
        }));
    }

    [Fact]
    public async Task Signed_in_player_sees_the_service_the_stand_in_launched_for_them_in_a_minimized_frame()
    {
        var frame = await OpenServiceAsync("live-casino", "player1", "pass1");

        // The iframe src appears only after the StandInHost has launched the service, so it is
        // polled; the prefix carries player1's id and login.
        frame.WaitForAssertion(() => Assert.StartsWith($"{_standIn.BaseUrl}launch/LiveCasino?playerId=1001&login=player1&", frame.Find("iframe").GetAttribute("src")), Wait);
        // A service page puts the layout in full width and leaves out the main navigation menu.
        Assert.Contains("full-width", frame.Find(".base-container").ClassName);
        Assert.Empty(frame.FindAll(".main-nav-menu-container"));
    }

    [Fact]
    public async Task Player_without_the_service_sees_the_permission_error()
    {
        var frame = await OpenServiceAsync("live-casino", "player2", "pass2");

        // player2 lacks this service on the StandInHost, so the permission error replaces the
        // iframe.
        frame.WaitForAssertion(() => Assert.Contains("Permission error", frame.Find(".permission-error").TextContent), Wait);
        Assert.Empty(frame.FindAll("iframe"));
    }

    [Fact]
    public async Task Signed_out_visitor_sees_the_not_logged_in_view()
    {
        var frame = await OpenServiceAsync("live-casino", null, null);

        frame.WaitForAssertion(() => Assert.Contains("You are not signed in", frame.Find(".not-logged-error").TextContent), Wait);
        Assert.Empty(frame.FindAll("iframe"));
    }

    [Fact]
    public async Task Live_betting_opens_the_prime_skin_where_only_prime_is_configured()
    {
        // Overrides the first entry of FeaturesSettings:ThirdPartyServices with
        // live-betting-prime, while the route still asks for live-betting.
        var frame = await OpenServiceAsync("live-betting", "player1", "pass1",
            ("FeaturesSettings:ThirdPartyServices:0", "live-betting-prime"));

        frame.WaitForAssertion(() =>
        {
            var src = frame.Find("iframe").GetAttribute("src")!;
            Assert.Contains("/launch/LiveBetting?playerId=1001&", src);
            // The skin is the last query parameter of the launch URL.
            Assert.EndsWith("&skin=dark-blue", src);
        }, Wait);
    }

    [Fact]
    public async Task A_left_service_page_does_not_act_on_the_later_sign_in()
    {
        // The page is rendered signed out and then disposed, so anything it registered to react to
        // a later sign-in must go with it.
        UseWebClient(("ApiSettings:BaseAddress", _standIn.BaseUrl));
        Render<ThirdPartyServicesPage>(p => p.Add(x => x.ServiceId, "poker"));
        await _context.DisposeComponentsAsync();

        await _standIn.SignInAsync("player1", "pass1");
        var navigation = Services.GetRequiredService<NavigationManager>();
        // The return asks for /my-bets; a disposed service page still reacting to the sign-in
        // would move navigation elsewhere.
        navigation.NavigateTo($"/#access_token={_standIn.Token}&token_type=Bearer&state=%2Fmy-bets");
        // Waiting for the authentication lock to clear ensures the token has been handled before
        // the final URI is checked.
        Render<UserManagerStateProvider>().WaitForState(() => !Services.GetRequiredService<IAuthenticationLock>().IsLocked, Wait);

        Assert.EndsWith("/my-bets", navigation.Uri);
    }
}
