/*
 * Drives the web client's my-bets, my-account and league pages under bUnit against the
 * StandInHost. Setup reuses WebClientJobTests.UseWebClient, with lotto open bets switched on and
 * the event hub URL also redirected to the host. Signed-in tests sign in on the StandInHost and
 * return the token through the URL fragment, then wait for the authentication lock to clear before
 * rendering. Tabs are picked by their exact text, and the password helper fills and submits the
 * form, then returns every message shown. StandInFixture lasts for the whole class, so a test that
 * changes a player's data restores it.
 */
using System.Globalization;
using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using CALDAFEN.PlayerUI.ClientsCore.Global.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.Storage.Contracts;
using CALDAFEN.PlayerUI.ClientsCore.UserState.Components;
using CALDAFEN.PlayerUI.SDK.Core.Contracts;
using CALDAFEN.PlayerUI.SDK.DTO.Models;
using CALDAFEN.PlayerUI.SDK.DTO.Types;
using CALDAFEN.PlayerUI.Tests.SdkCore;
using CALDAFEN.PlayerUI.WebClient;
using CALDAFEN.PlayerUI.WebClient.Layouts;
using CALDAFEN.PlayerUI.WebClient.Pages;

namespace CALDAFEN.PlayerUI.Tests.WebClient.MyBets;

/// <summary>
/// The my-bets and my-account pages with the program's own registrations (lotto open bets on)
/// against the backend stand-in.
/// </summary>
public sealed class MyBetsJobTests : IClassFixture<StandInFixture>, IAsyncLifetime
{
    /// <summary>
    /// Limit for every WaitForAssertion and WaitForState poll in this class; these pages make
    /// several calls to the StandInHost before their markup settles.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);
    private readonly BunitContext _context = new();
    private readonly StandInHost _standIn;

    public MyBetsJobTests(StandInFixture fixture)
    {
        _standIn = fixture.StandIn;
        // EventHubConfiguration:ServerUrl joins the keys pointed at the StandInHost, and
        // DisplayLottoOpenBets set to true enables the Lotto tab.
        WebClientJobTests.UseWebClient(_context, _standIn, ["EventHubConfiguration:ServerUrl"], new() { ["FeaturesSettings:DisplayLottoOpenBets"] = "true" });
    }

    public Task InitializeAsync() => Task.CompletedTask;

    public async Task DisposeAsync() => await _context.DisposeAsync();

    private T Get<T>() where T : notnull => _context.Services.GetRequiredService<T>();

    private async Task SignInAsync(string username, string password)
    {
        await _standIn.SignInAsync(username, password);
        // state=%2F is the escaped root path, so the app returns to / once the token is taken.
        Get<NavigationManager>().NavigateTo($"/#access_token={_standIn.Token}&token_type=Bearer&state=%2F");
        // Rendering UserManagerStateProvider processes the fragment; the lock stays set until the
        // token is handled, so later steps see a signed-in player.
        _context.Render<UserManagerStateProvider>().WaitForState(() => !Get<IAuthenticationLock>().IsLocked, Wait);
    }

    private static void SelectTab<T>(IRenderedComponent<T> page, string label) where T : IComponent =>
        page.FindAll(".tabs-list .tab").Single(tab => tab.TextContent == label).Click();

    private static string[] Texts<T>(IRenderedComponent<T> page, string selector) where T : IComponent =>
        page.FindAll(selector).Select(element => element.TextContent.Trim()).ToArray();

    private IRenderedComponent<MyAccount> OpenAccountTab(string label)
    {
        var page = _context.Render<MyAccount>();
        // Tabs appear only once the account page has loaded, so they are waited for before one is
        // clicked.
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(".tabs-list .tab")), Wait);
        SelectTab(page, label);
        return page;
    }

    private static string[] ChangePassword(IRenderedComponent<MyAccount> page, string current, string next)
    {
        page.Find("#current-password").Change(current);
        page.Find("#new-password").Change(next);
        // The confirmation always repeats the new password, so a mismatch message is never among
        // the results.
        page.Find("#confirm-password").Change(next);
        page.Find("form.password-form").Submit();
        // The first error or the success element ends the wait; all of them are returned in
        // document order, e.g. three messages for "short".
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(".password-error, .password-updated")), Wait);
        return Texts(page, ".password-error, .password-updated");
    }

    [Fact]
    public async Task Active_bets_list_the_bets_placed()
    {
        await SignInAsync("player1", "pass1");
        // The bet is placed directly through the StandInHost's wagering service, not through the
        // UI: one straight pick risking 22 at -110 with a line of 1.5.
        var placed = await _standIn.Get<IWageringService<CreateWagerRequest[]>>().PlaceBetAsync(1001,
        [
            new CreateWagerRequest
            {
                IdTransaction = Guid.NewGuid(), IdPlayer = 1001, WagerType = CWagerType.W_STRAIGHT,
                Picks = [new WagerPick { EventId = 1002, FixtureId = 10020, MarketType = MarketType.Spread, Side = OddSide.Away, ContestantId = 10021, Line = 1.5m, Price = -110, Amount = 22, RiskOrWinType = 1 }]
            }
        ]);
        // Completed means the StandInHost accepted the bet, so the page has a new open bet to
        // list.
        Assert.Equal(WagerState.Completed, placed.State);

        var page = _context.Render<CALDAFEN.PlayerUI.WebClient.Pages.MyBets>();

        // Two open bets are expected: the one just placed and one the StandInHost already held.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(".active-section .open-bet").Count), Wait);
        // Find returns the first match, so the new bet is expected at the top of the list.
        var newest = page.Find(".open-bet").TextContent;
        Assert.Contains("Risk: 22.00", newest);
        Assert.Contains("Kansas City Chiefs +1.5 -110", newest);
        Assert.Contains("Ticket #7001", page.FindAll(".open-bet")[1].TextContent);
    }

    [Fact]
    public async Task Settled_shows_the_history_the_stand_in_holds_for_a_date_range()
    {
        await SignInAsync("player1", "pass1");
        var page = _context.Render<CALDAFEN.PlayerUI.WebClient.Pages.MyBets>();
        SelectTab(page, "Settled");
        // The Settled tab loads asynchronously, so either the table or the empty message must
        // appear before the filter is used.
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(".history-table, .my-bets-empty")), Wait);

        page.Find("#history-from").Change("2026-11-01");
        page.Find("#history-to").Change("2026-11-30");
        // Submitting the form reloads the history for the new date range.
        page.Find("form.history-filter").Submit();

        // Rows with an empty first cell are skipped so that only ticket rows are compared, in the
        // order the table shows them.
        page.WaitForAssertion(() => Assert.Equal(["5002", "5001"], Texts(page, ".history-row td:first-child").Where(ticket => ticket != "")), Wait);
        Assert.Contains("2 Team Parlay", page.Find(".history-row").TextContent);
        // The footer sums the two records: the count, the total risk, the total win and the net
        // win/loss.
        Assert.Equal("Records: 2. Risk: 160.00. Win: 100.00. Win/Loss: 50.00.", page.Find(".history-table tfoot").TextContent.Trim());
    }

    [Fact]
    public async Task Lotto_tab_shows_the_open_lottos_when_the_feature_is_on()
    {
        await SignInAsync("player1", "pass1");
        var page = _context.Render<CALDAFEN.PlayerUI.WebClient.Pages.MyBets>();

        SelectTab(page, "Lotto");

        // The Lotto tab exists only because DisplayLottoOpenBets was set in the constructor.
        page.WaitForAssertion(() => Assert.Contains("Ticket #7002", page.Find(".lotto-section .open-bet").TextContent), Wait);
        Assert.Contains("Pick 3: 4-7-1", page.Find(".lotto-section .open-bet").TextContent);
    }

    [Fact]
    public async Task Personal_details_show_the_player()
    {
        await SignInAsync("player1", "pass1");

        var page = _context.Render<MyAccount>();

        page.WaitForAssertion(() => Assert.Equal("Alex", page.Find(".account-name").TextContent), Wait);
        // The three fields are read in document order: login, last name, currency.
        Assert.Equal(["player1", "Morgan", "USD"], Texts(page, ".account-login, .account-last-name, .account-currency"));
    }

    [Fact]
    public async Task A_password_that_breaks_the_rules_is_refused_with_its_messages_and_not_sent()
    {
        await SignInAsync("player2", "pass2");
        var page = OpenAccountTab("Password and security");

        var answer = ChangePassword(page, "pass2", "short");

        // "short" breaks three rules at once, and each broken rule gets its own message.
        Assert.Equal(["The password needs at least 8 characters.", "The password needs a digit.",
            @"The password needs one of these characters: @$!%*?&\"], answer);
        // Signing in again with pass2 shows the refused change never reached the StandInHost.
        await _standIn.SignInAsync("player2", "pass2");
    }

    [Fact]
    public async Task A_wrong_current_password_is_refused_by_the_stand_in()
    {
        await SignInAsync("player1", "pass1");
        var page = OpenAccountTab("Password and security");

        // newpass2! passes the client rules, so this refusal comes from the StandInHost's check of
        // the current password.
        Assert.Equal(["The current password is not correct."], ChangePassword(page, "wrong", "newpass2!"));
    }

    [Fact]
    public async Task A_good_change_succeeds_and_the_new_password_signs_in()
    {
        await SignInAsync("player2", "pass2");
        var page = OpenAccountTab("Password and security");

        Assert.Equal(["The password was updated."], ChangePassword(page, "pass2", "newpass2!"));

        await _standIn.SignInAsync("player2", "newpass2!");
        // After the change the old password must fail, which the StandInHost's sign-in reports as
        // HttpRequestException.
        await Assert.ThrowsAsync<HttpRequestException>(() => _standIn.SignInAsync("player2", "pass2"));
        // The other tests of the class sign player2 in with the first password.
        var reset = await _standIn.Get<IPlayerMetadataService<PlayerMetadata>>().UpdatePasswordPlayer(
            new UpdatePasswordRequest { PlayerId = 1002, OldPassword = "newpass2!", NewPassword = "pass2", ConfirmPassword = "pass2" });
        // Checking the reset here makes a failed restore show up in this test, not as sign-in
        // failures in other tests.
        Assert.True(reset.Success);
    }

    [Fact]
    public async Task A_changed_odds_format_changes_the_prices_on_a_league_page()
    {
        await SignInAsync("player1", "pass1");
        var league = RenderLeague();
        // -115 is the league page's price for the Chicago Bears fixture before the preference
        // changes.
        Assert.Contains("-115", league.Find(".fixture:contains('Chicago Bears') .odd").TextContent);

        var page = OpenAccountTab("Preferences");
        // After D is saved, the same price is expected as 1.87, that is 1 + 100/115 rounded to two
        // places.
        page.Find("#line-style").Change("D");
        page.Find("form.preferences-form").Submit();
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(".preferences-saved")), Wait);

        // A fresh render is used so that the league reads the saved preference.
        Assert.Contains("1.87", RenderLeague().Find(".fixture:contains('Chicago Bears') .odd").TextContent);
    }

    private IRenderedComponent<BaseLayout> RenderLeague()
    {
        // Slug is passed by name through the render tree builder; 0 and 1 are sequence numbers.
        var frame = _context.Render<BaseLayout>(layout => layout.Add(l => l.Body, body =>
        {
            body.OpenComponent<LeaguePage>(0);
            body.AddComponentParameter(1, "Slug", "nfl");
            body.CloseComponent();
        }));
        // The fixture's prices load from the StandInHost after render, so the helper returns only
        // once they appear.
        frame.WaitForAssertion(() => Assert.NotEmpty(frame.FindAll(".fixture:contains('Chicago Bears') .odd")), Wait);
        return frame;
    }

    [Fact]
    public void Signed_out_both_pages_show_the_not_logged_in_view()
    {
        // With no sign-in, both pages render signed out in the same context.
        var myBets = _context.Render<CALDAFEN.PlayerUI.WebClient.Pages.MyBets>();
        var account = _context.Render<MyAccount>();

        // my-bets shows its error asynchronously, so it is polled before both pages are checked.
        myBets.WaitForAssertion(() => Assert.NotEmpty(myBets.FindAll(".not-logged-error")), Wait);
        Assert.Empty(myBets.FindAll(".my-bets-container"));
        Assert.Equal("You are not signed in", account.Find(".not-logged-error h2").TextContent);
        Assert.Empty(account.FindAll(".account"));
    }
}
