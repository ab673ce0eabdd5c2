using System.Globalization;
using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Account.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.CommonPages.Pages;
using CALDAFEN.PlayerUI.ClientsCore.Events.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Events.Models;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.UserState.Components;
using Dto = CALDAFEN.PlayerUI.SDK.DTO.Models;
using CALDAFEN.PlayerUI.Tests.SdkCore;
using CALDAFEN.PlayerUI.WebClient;
using CALDAFEN.PlayerUI.WebClient.Layouts;
using CALDAFEN.PlayerUI.WebClient.Pages;
using Sdk = CALDAFEN.PlayerUI.SDK.Core.Contracts;

namespace CALDAFEN.PlayerUI.Tests.WebClient.Browsing;

/// <summary>
/// The browsing pages in the web client's frame, with the program's own registrations, against
/// the backend stand-in.
/// </summary>
public sealed class BrowsingJobTests : IClassFixture<StandInFixture>, IAsyncLifetime
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);
    private readonly BunitContext _context = new();
    private readonly StandInHost _standIn;

    public BrowsingJobTests(StandInFixture fixture)
    {
        _standIn = fixture.StandIn;
        // Only the event hub address key is given here.
        WebClientJobTests.UseWebClient(_context, _standIn, "EventHubConfiguration:ServerUrl");
    }

    public Task InitializeAsync() => Task.CompletedTask;

    public async Task DisposeAsync() => await _context.DisposeAsync();

    private T Get<T>() where T : notnull => _context.Services.GetRequiredService<T>();

    /// <summary>
    /// Parameters are passed by name to the page, so a name the page does not declare fails at
    /// render.
    /// </summary>
    private IRenderedComponent<BaseLayout> RenderFrame<TPage>(params (string Name, object? Value)[] parameters) where TPage : IComponent =>
        _context.Render<BaseLayout>(layout => layout.Add(l => l.Body, body =>
        {
            body.OpenComponent<TPage>(0);
            foreach (var (name, value) in parameters)
                body.AddComponentParameter(1, name, value);
            body.CloseComponent();
        }));

    private async Task SignInAsync(string username = "player1", string password = "pass1")
    {
        await _standIn.SignInAsync(username, password);
        Get<NavigationManager>().NavigateTo($"/#access_token={_standIn.Token}&token_type=Bearer&state=%2F");
        _context.Render<UserManagerStateProvider>().WaitForState(() => !Get<IAuthenticationLock>().IsLocked, Wait);
    }

    private static void WaitForSections(IRenderedComponent<BaseLayout> frame) =>
        frame.WaitForAssertion(() => Assert.NotEmpty(frame.FindAll("section.sections .fixtures-section")), Wait);

    private static string[] Texts(IRenderedComponent<BaseLayout> frame, string selector) =>
        frame.FindAll(selector).Select(element => element.TextContent.Trim()).ToArray();

    [Fact]
    public void All_sports_lists_the_sports_the_popular_leagues_and_the_live_link()
    {
        var frame = RenderFrame<AllSports>();

        frame.WaitForAssertion(() => Assert.NotEmpty(frame.FindAll("a.section-link[href='/live']")), Wait);
        var links = frame.FindAll("a.section-link").Select(link => link.GetAttribute("href") ?? "").ToArray();
        // The first eight links are, in order, live, home, the three popular leagues and the three
        // sports.
        Assert.Equal(["/live", "/", "/league?slug=nfl", "/league?slug=nba", "/league?slug=premier-league",
            "/sport/football", "/sport/basketball", "/sport/soccer"], links[..8]);
        // The live link's badge shows a count of 3.
        Assert.Equal("3", frame.Find("a.section-link[href='/live'] .logo-badge").TextContent);
        Assert.Contains("Basketball", Texts(frame, "a.section-link .section-name"));
    }

    [Theory]
    [InlineData(new[] { 889, 487 }, null, new[] { "NFL", "NBA" })]
    [InlineData(new int[0], "nfl", new[] { "NFL" })]
    public async Task League_page_by_ids_and_by_slug_shows_each_league_with_its_prices_and_tabs(int[] ids, string? slug, string[] leagues)
    {
        // Both routes must give the same page: ids 889 and 487 show NFL and NBA, and with no ids
        // the slug "nfl" shows NFL alone.
        var frame = RenderFrame<LeaguePage>(("LeaguesIds", ids), ("Slug", slug));

        WaitForSections(frame);
        Assert.Equal(["Live", "Games", "Futures"], Texts(frame, ".tabs-list .tab"));
        Assert.Equal(leagues, Texts(frame, ".fixtures-section-title"));
        var live = frame.Find(".fixture:contains('Chicago Bears')").TextContent;
        Assert.Contains("-5.5", live);
        Assert.Contains("-115", live);

        // The third tab is Futures, where the outright market appears.
        await frame.FindAll(".tabs-list .tab")[2].ClickAsync(new MouseEventArgs());
        frame.WaitForAssertion(() => Assert.Contains("NFL Championship 2028 - Winner", Texts(frame, ".fixture-name")), Wait);
        Assert.Contains("+450", frame.Find(".fixture-table").TextContent);
    }

    [Fact]
    public void An_unknown_league_shows_the_empty_view()
    {
        var frame = RenderFrame<LeaguePage>(("Slug", "no-such-league"));

        frame.WaitForAssertion(() => Assert.NotEmpty(frame.FindAll(".sport-empty-view")), Wait);
        Assert.Empty(frame.FindAll(".fixtures-section"));
    }

    [Theory]
    [InlineData("football", new[] { "NFL", "NFL" }, "Dallas Cowboys")]
    [InlineData(null, new[] { "NFL", "NBA", "England - Premier League" }, "Miami Heat")]
    public void Sport_and_live_pages_list_their_events(string? slug, string[] sections, string contestant)
    {
        // A sport slug narrows the list; with no slug, sections from all three leagues are listed.
        var frame = RenderFrame<SportPage>(("Slug", slug));

        WaitForSections(frame);
        Assert.Equal(sections, Texts(frame, ".fixtures-section-title"));
        Assert.Contains(contestant, Texts(frame, ".fixture-contestant"));
    }

    [Fact]
    public async Task A_price_moved_in_the_stand_in_changes_on_the_open_league_page()
    {
        await SignInAsync();
        var frame = RenderFrame<LeaguePage>(("Slug", "nfl"));
        WaitForSections(frame);
        await frame.FindAll(".tabs-list .tab")[1].ClickAsync(new MouseEventArgs());
        // The second tab is Games; before the move, the last odd of the Bills fixture's last
        // market reads -125.
        frame.WaitForAssertion(() => Assert.Contains("-125", frame.Find(".fixture:contains('Buffalo Bills') .fixture-market:last-child .odd:last-child").TextContent), Wait);
        // Polls for up to 100 × 100 ms = 10 s for the event hub to connect; if it never does, the
        // loop just ends and the later wait fails instead.
        await Task.Run(async () =>
        {
            for (var i = 0; i < 100 && !Get<IPushNotificationReceiver<Event>>().IsConnected; i++)
                await Task.Delay(100);
        });

        var moved = await _standIn.PostAsync("standin/move-price", new { EventId = 1002, MarketId = 100201, Index = 0, Side = 1, Price = -140 });

        moved.EnsureSuccessStatusCode();
        frame.WaitForAssertion(() =>
        {
            var odd = frame.Find(".fixture:contains('Buffalo Bills') .fixture-market:last-child .odd:last-child");
            Assert.Contains("-140", odd.TextContent);
            // A drop from -125 to -140 is marked as a price moving down.
            Assert.Contains("price-down", odd.ClassName);
        }, Wait);
    }

    [Fact]
    public async Task A_closed_event_hub_reaches_a_page_that_listens_after_the_receiver_was_made()
    {
        var receiver = Get<IPushNotificationReceiver<Event>>();
        var closed = new TaskCompletionSource();
        // Subscribed before connecting, so a closure raised by the disconnect is not missed.
        receiver.HubConnectionClosed += (_, _) => closed.TrySetResult();

        Assert.True(await receiver.ConnectAsync(CancellationToken.None));
        await receiver.DisconnectAsync();

        // WaitAsync throws a TimeoutException after 30 s if the closure never arrives.
        await closed.Task.WaitAsync(Wait);
    }

    [Fact]
    public async Task Live_fixtures_include_the_live_fixtures_that_are_not_main()
    {
        var manager = await Get<IEventService>().GetEventAsync(1003);
        var main = manager.Event.Fixtures!.Single();
        // The copy is live like the main fixture but is not main and has no markets.
        manager.Event.Fixtures!.Add(main with { Id = 10031, Name = "1st Half", IsMain = false, Markets = null });

        // The ids are sorted, so the order GetLiveFixtures returns them in does not matter.
        Assert.Equal([10030ul, 10031ul], manager.GetLiveFixtures().Select(fixture => fixture.Id).Order());
    }

    [Fact]
    public async Task Clicking_an_odd_picks_it_for_the_bet_slip_and_clicking_again_drops_it()
    {
        var frame = RenderFrame<SportPage>(("Slug", "basketball"));
        WaitForSections(frame);
        var odds = Get<IOddMovementService>();

        await frame.Find(".fixture:contains('Boston Celtics') .odd").ClickAsync(new MouseEventArgs());

        frame.WaitForAssertion(() => Assert.Contains("selected", frame.Find(".fixture:contains('Boston Celtics') .odd").ClassName), Wait);
        // The first click pushes the Celtics odd of market 200102; the second click removes it.
        Assert.Equal(200102ul, Assert.Single(odds.PushedOdds).MarketId);
        await frame.Find(".fixture:contains('Boston Celtics') .odd").ClickAsync(new MouseEventArgs());
        Assert.Empty(odds.PushedOdds);
    }

    [Fact]
    public async Task Prices_follow_the_players_odds_format()
    {
        await _standIn.SignInAsync("player2", "pass2");
        // The settings change is made through SDK.Core with the host's own token, before the web
        // client signs in as the same player.
        await _standIn.Get<Sdk.IPlayerMetadataService<Dto.PlayerMetadata>>().UpdatePlayerSettingsAsync(new Dto.UpdateSettingsRequest { PlayerId = 1002, TimeZoneId = 1, LineStyle = 'D' });
        await SignInAsync("player2", "pass2");

        var frame = RenderFrame<SportPage>(("Slug", "football"));

        WaitForSections(frame);
        // With decimal odds, -115 is shown as 1 + 100 / 115 = 1.87, while the line -5.5 stays as
        // it is.
        Assert.Equal(["-5.5", "1.87"], frame.Find(".fixture:contains('Chicago Bears') .odd").QuerySelectorAll("span").Select(span => span.TextContent.Trim()));
    }
}
